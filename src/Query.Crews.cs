using System.Collections.Generic;
using Tanks;

/// <summary>
/// The hangar, crews and skills as the crew and evolution screens read them.
/// </summary>
public partial class Query
{
	public int ChangeNamePrice
	{
		get { return Settings.Get<int>(Def.ChangeNamePrice); }
	}

	public IEnumerable<HangarUnit> GetHangar()
	{
		return Units;
	}

	public int LimitCrew()
	{
		return Settings.Get<int>(Def.CrewLimit);
	}

	public Crew GetCrew(UserCrew crew)
	{
		return crews.Find(c => c.id == crew.crewId);
	}

	/// <summary>
	/// The skill at the level, null when the catalogue has no such skill or level.
	/// </summary>
	public Skills GetSkill(int id, int level)
	{
		return skills.Find(s => s.id == id && s.level == level);
	}

	/// <summary>
	/// The shell a tank fires unless given another: the first one that costs no gold.
	/// </summary>
	public ShellShop GetDefaultShell(DefaultUnit unit)
	{
		return shopShells.Find(s => s.gold <= 0);
	}

	/// <summary>
	/// A price as text for a message: "300 gold", "300 gold, 5000 money".
	/// </summary>
	public string PreparePriceDataStringParameters(int gold, int money)
	{
		List<string> parts = new List<string>();
		if (gold > 0)
		{
			parts.Add(string.Format(Localization.Get("PRICE_GOLD"), gold));
		}
		if (money > 0)
		{
			parts.Add(string.Format(Localization.Get("PRICE_MONEY"), money));
		}
		return string.Join(", ", parts.ToArray());
	}
}
