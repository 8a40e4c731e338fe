/*
 * Holds one quest definition built from a flat list of integers and flags. The constructor casts
 * numeric codes to enum types and parses a space-separated storage string into an optional
 * StorageItem. Side names come from localization keys built from the side enum. The description
 * localizes a per-id template and then fills its placeholders from this object's own fields and
 * properties through FormatWith, so placeholder names in those templates must match member names
 * declared here.
 */
namespace Tanks
{
	public class Quest
	{
		public int id;
		public int tierMin;
		public int tierMax;
		public int slot;
		public BonusType reward1Type;
		public int reward1Num;
		public int reward1Item;
		public BonusType reward2Type;
		public int reward2Num;
		public int reward2Item;
		public int damageCountAlly;
		public int damageCountEnemy;
		public int fragCountEnemy;
		public int victoryDeathmatches;
		public bool deathmatchesSequence;
		public int victoryDominations;
		public bool dominationsSequence;
		public int victoryBaseVsBase;
		public bool baseVsBaseSequence;
		public TankType enemyUnitType1;
		public int enemyUnitTier1;
		public TankType enemyUnitType2;
		public int enemyUnitTier2;
		public UnitSide enemySide;
		public UnitSide playerSide;
		public TankType playerUnitType1;
		public TankType playerUnitType2;
		public TankType playerUnitType3;
		public TankType playerUnitType4;
		public TankType playerUnitType5;

		/// <summary>
		/// Returns empty when the side value is zero or negative; otherwise the key is "lquest."
		/// plus the enum's string form, which is its name if defined or else its number.
		/// </summary>
		public string enemySideName {
			get { return enemySide > 0 ? Localization.Get ("lquest." + enemySide)
				: string.Empty; }
		}

		public string playerSideName {
			get { return playerSide > 0 ? Localization.Get ("lquest." + playerSide) 
				: string.Empty; }
		}

		/// <summary>
		/// Placeholders such as {fragCountEnemy} in the localized text are replaced by this quest's
		/// public field or property values; a name matching no member makes GetPropValue throw.
		/// </summary>
		public string description {
			get { return Localization.Get ("pvpQuests.quest." + id).FormatWith (this); }
		}

		/// <summary>
		/// Null when the storage string has fewer than two space-separated parts.
		/// </summary>
		public StorageItem storage;

		public Quest (int id,
		              int tierMin,
		              int tierMax,
		              int slot,
		              int reward1Type, int reward1Num, int reward1Item, 
		              int reward2Type, int reward2Num, int reward2Item,
		              int damageCountAlly,
		              int damageCountEnemy,
		              int fragCountEnemy,
		              int victoryDeathmatches,
		              bool deathmatchesSequence,
		              int victoryDominations,
		              bool dominationsSequence,
		              int victoryBaseVsBase,
		              bool baseVsBaseSequence,
		              int enemyUnitType1, int enemyUnitTier1, int enemyUnitType2, int enemyUnitTier2, int enemySide, int playerSide,
		              int playerUnitType1, int playerUnitType2, int playerUnitType3, int playerUnitType4, int playerUnitType5, string storstring
		              )
		{
			this.id = id;
			this.tierMin = tierMin;
			this.tierMax = tierMax;
			this.slot = slot;
			// These casts do not check that the number is a defined member of the enum.
			this.reward1Type = (BonusType)reward1Type;
			this.reward1Num = reward1Num;
			this.reward1Item = reward1Item;
			this.reward2Type = (BonusType)reward2Type;
			this.reward2Num = reward2Num;
			this.reward2Item = reward2Item;
			this.damageCountAlly = damageCountAlly;
			this.damageCountEnemy = damageCountEnemy;
			this.fragCountEnemy = fragCountEnemy;
			this.victoryDeathmatches = victoryDeathmatches;
			this.deathmatchesSequence = deathmatchesSequence;
			this.victoryDominations = victoryDominations;
			this.dominationsSequence = dominationsSequence;	
			this.victoryBaseVsBase = victoryBaseVsBase;
			this.baseVsBaseSequence = baseVsBaseSequence;																												
			this.enemyUnitType1 = (TankType)enemyUnitType1;
			this.enemyUnitTier1 = enemyUnitTier1;
			this.enemyUnitType2 = (TankType)enemyUnitType2;
			this.enemyUnitTier2 = enemyUnitTier2;
			this.enemySide = (UnitSide)enemySide;
			this.playerSide = (UnitSide)playerSide;
			this.playerUnitType1 = (TankType)playerUnitType1;
			this.playerUnitType2 = (TankType)playerUnitType2;
			this.playerUnitType3 = (TankType)playerUnitType3;
			this.playerUnitType4 = (TankType)playerUnitType4;
			this.playerUnitType5 = (TankType)playerUnitType5;
			// Expected form is "type ident [amount]": "3 abc 5" gives type 3, ident "abc", amount
			// 5, while "3 abc" gives amount 1. A non-numeric type or amount makes Convert.ToInt32
			// throw.
			var parts = storstring.Split (' ');
			if (parts.Length < 2) {
				storage = null;
			} else {
				int type = System.Convert.ToInt32 (parts [0]);
				string ident = parts [1];
				int amount = parts.Length <= 2 ? 1 : System.Convert.ToInt32 (parts [2]);
				storage = new StorageItem (type, ident, amount);
			}
		}

	} //end of Quest class
}
