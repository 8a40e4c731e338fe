/*
 * Builds a UserProfile from short-keyed JSON. The stats array is copied into a new array, with an
 * empty array when "s" is absent. Clan data is read only when the clan position key "cp" is
 * present.
 */
using System;
using System.Collections.Generic;

public class RemoteUserProfileConverter : AbstractJsonConverter
{
	public override bool CanConvert(Type type)
	{
		return type == typeof(UserProfile);
	}
	
	public override object ReadJson(Type type, Dictionary<string, object> values)
	{
		var result = new UserProfile();
		result.id    = SafeCastInt(values, "i", null);
		result.name  = SafeCastString(values, "n", null);
		result.level = SafeCastInt(values, "l", null);
		
		int[] stats = SafeCasObject<int[]>(values, "s", new int[0]);
		result.stats = new int[stats.Length];
		stats.CopyTo(result.stats, 0);
		
		if (values.ContainsKey("cp"))
		{
			result.clan_position = SafeCastInt(values, "cp", null);
			// When "cp" is present, "cl" must exist too, since the indexer throws for a missing
			// key.
			result.clan = (Clan)new ClanConverter().ReadJson(null, (Dictionary<string, object>)values["cl"]);
		}
		
		return result;
	}
}
