using System.Collections.Generic;

/// <summary>
/// The server's settings, loaded with the catalogue and read by their Def key.
/// </summary>
public static class Settings
{
	public static Dictionary<string, object> values = new Dictionary<string, object>();

	/// <summary>
	/// T = JSONObject gives the value as the JSON library holds it (n for a number); another T reads it as T.
	/// </summary>
	public static T Get<T>(Def key)
	{
		string json = JsonHelper.ToJson(values[key.ToString()]);
		if (typeof(T) == typeof(JSONObject))
		{
			return (T)(object)new JSONObject(json, true);
		}
		return JsonHelper.JsonTo<T>(json);
	}
}
