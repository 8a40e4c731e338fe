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

	/// <summary>
	/// The skill at the level, null when the catalogue has no such skill or level.
	/// </summary>
	public Skills GetSkill(int id, int level)
	{
		return skills.Find(s => s.id == id && s.level == level);
	}
}
