/*
 * Builds a MissionInfo from a decoded JSON dictionary with short keys. Scalars are read with
 * Convert, and each enemy unit dictionary in "es" goes to UserUnitConverter.
 */
using System;
using System.Collections.Generic;

public class MissionInfoConverter : AbstractJsonConverter
{
	public override bool CanConvert(Type type)
	{
		return type == typeof(MissionInfo);
	}

	public override object ReadJson(Type type, Dictionary<string, object> values)
	{
		MissionInfo info = new MissionInfo();
		int i = 0;

		// Every key read here must be present, because the dictionary indexer throws
		// KeyNotFoundException for a missing one.
		info.enemyName = Convert.ToString(values ["n"]);
		info.enemyId = Convert.ToInt32(values ["ei"]);
		info.enemyClanName = Convert.ToString(values ["cn"]);
		info.enemyLvl = Convert.ToInt32(values ["l"]);
		info.power = Convert.ToInt32(values ["p"]);
		info.zoneId = Convert.ToInt32(values ["z"]);
		info.money = Convert.ToInt32(values ["m"]);
		info.prodPoints = Convert.ToInt32(values ["pp"]);
		info.expPoints = Convert.ToInt32(values ["rp"]);

		// The array is sized from "es" first, so i fills each slot in order. "es" must hold an
		// object array of dictionaries, or the casts throw.
		object[] units = (object[])values ["es"];
		info.enemySquad = new Tanks.UserUnit[units.Length];
		foreach (object value in units)
		{
			info.enemySquad[i++] = (Tanks.UserUnit)new UserUnitConverter().ReadJson(null, (Dictionary<string, object>)value);
		}

		return info;
	}
}
