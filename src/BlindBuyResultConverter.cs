/*
 * Turns a decoded JSON dictionary into a BlindBuy.Result by handing the "tank" and "crew"
 * sub-dictionaries to UserUnitConverter and UserCrewConverter. A key that is missing or holds null
 * leaves that part of the result null.
 */
using System;
using System.Collections.Generic;
using Tanks;

public class BlindBuyResultConverter : AbstractJsonConverter
{
	public override bool CanConvert(Type type)
	{
		return type == typeof(BlindBuy.Result);
	}
	
	public override object ReadJson(Type type, Dictionary<string, object> values)
	{
		UserUnit unit = null;
		UserCrew crew = null;
		object val;
		
		if(GetValueByKey(values, "tank", out val) && val != null)
			unit = (UserUnit)new UserUnitConverter().ReadJson(null, (Dictionary<string, object>)val);
		
		if(GetValueByKey(values, "crew", out val) && val != null)
			crew = (UserCrew)new UserCrewConverter().ReadJson(null, (Dictionary<string, object>)val);
		
		return new BlindBuy.Result(unit, crew);
	}
}
