using System;
using System.Collections.Generic;
using Tanks;

public class UserUnitConverter : AbstractJsonConverter
{
	public override bool CanConvert(Type type)
	{
		return type == typeof(UserUnit);
	}

	/// <summary>
	/// "u" is the catalogue tank, "up" the upgrade levels, "c" the crew in it (0 for none),
	/// "s" and "es" its shell and extra shell (0 for none), "esn" the number of extra shells.
	/// </summary>
	public override object ReadJson(Type type, Dictionary<string, object> values)
	{
		var result = new UserUnit();
		result.id       = (int)SafeCastInt(values, "i", 0);
		result.unit     = (int)SafeCastInt(values, "u", 0);
		result.name     = SafeCastString(values, "n", string.Empty);
		result.upgrades = SafeCasObject<int[]>(values, "up", new int[0]);
		result.power    = (int)SafeCastInt(values, "p", 0);
		result.crew     = (int)SafeCastInt(values, "c", 0);
		result.shell    = (int)SafeCastInt(values, "s", 0);
		result.extraShell = (int)SafeCastInt(values, "es", 0);
		result.extra_shell_num = (int)SafeCastInt(values, "esn", 0);
		return result;
	}
}
