/*
 * Builds a Clan from the server's one-letter keys (i id, n name, l level, p places, t treasury);
 * any key that is missing or null gives zero or an empty name.
 */
using System;
using System.Collections.Generic;

public class ClanConverter : AbstractJsonConverter
{
	public override bool CanConvert(Type type)
	{
		return type == typeof(Clan);
	}

	public override object ReadJson(Type type, Dictionary<string, object> values)
	{
		var result = new Clan();
		result.id       = (int)SafeCastInt(values, "i", 0);
		result.name     = SafeCastString(values, "n", string.Empty);
		result.level    = (int)SafeCastInt(values, "l", 0);
		result.places   = (int)SafeCastInt(values, "p", 0);
		result.treasury = (double)SafeCastDouble(values, "t", 0d);
		return result;
	}
}
