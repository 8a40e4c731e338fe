using System;
using System.Collections.Generic;

public class MissionInfoConverter : AbstractJsonConverter
{
	public override bool CanConvert(Type type)
	{
		return type == typeof(MissionInfo);
	}

	/// <summary>
	/// Every scalar key is required. The direct indexer throws if a key is absent.
	/// </summary>
	public override object ReadJson(Type type, Dictionary<string, object> values)
	{
		MissionInfo miss = new MissionInfo();
		int i = 0;

		miss.enemyName = Convert.ToString(values ["n"]);
		miss.enemyId = Convert.ToInt32(values ["ei"]);
		miss.enemyClanName = Convert.ToString(values ["cn"]);
		miss.enemyLvl = Convert.ToInt32(values ["l"]);
		miss.power = Convert.ToInt32(values ["p"]);
		miss.zoneId = Convert.ToInt32(values ["z"]);
		miss.money = Convert.ToInt32(values ["m"]);
		miss.prodPoints = Convert.ToInt32(values ["pp"]);
		miss.expPoints = Convert.ToInt32(values ["rp"]);

		// Expects "es" to be a JSON array of unit objects. The squad array keeps the server's
		// order.
		object[] obj = (object[])values ["es"];
		miss.enemySquad = new Tanks.UserUnit[obj.Length];
		foreach (object value in obj)
		{
			miss.enemySquad[i++] = (Tanks.UserUnit)new UserUnitConverter().ReadJson(null, (Dictionary<string, object>)value);
		}

		return miss;
	}
}
