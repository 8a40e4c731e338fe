namespace Tanks
{
	/// <summary>
	/// A reward: num of money, gold, parts..., or of the item (id) for crews, power-ups and items.
	/// As a daily reward, id is its day and special marks a bigger one.
	/// </summary>
	public class Bonus
	{
		public int id;
		public bool special;
		public BonusType type;
		public float num;
		public int item;

		/// <summary>
		/// The sprite of a reward type: "bonus_money", "bonus_parts"...
		/// </summary>
		public static string GetBonusImage(BonusType type)
		{
			return "bonus_" + type.ToString().ToLowerInvariant();
		}
	}
}
