using System;
using System.Collections.Generic;
using Tanks;

public class UserCrewConverter : AbstractJsonConverter
{
	public override bool CanConvert(Type type)
	{
		return type == typeof(UserCrew);
	}

	/// <summary>
	/// "c" is the catalogue crew the user's crew was hired from, "lp" the progress to the next level,
	/// "w" the end times (server time in ms) of its wounds.
	/// </summary>
	public override object ReadJson(Type type, Dictionary<string, object> values)
	{
		var result = new UserCrew();
		result.id     = (int)SafeCastInt(values, "i", 0);
		result.crewId = (int)SafeCastInt(values, "c", 0);
		result.name   = SafeCastString(values, "n", string.Empty);
		result.level  = (int)SafeCastInt(values, "l", 0);
		result.tier   = (int)SafeCastInt(values, "t", 0);
		result.side   = (int)SafeCastInt(values, "s", 0);
		result.levelProgress = (float)SafeCastDouble(values, "lp", 0);
		foreach (object end in SafeCasObject<Array>(values, "w", new object[0]))
		{
			result.wounds.Add(new BattleWound { timeEnd = Convert.ToDouble(end) });
		}
		return result;
	}
}
