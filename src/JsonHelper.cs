/*
 * Serializes with JsonFx's writer unchanged. Deserializes through one shared reader-settings
 * object that registers the game's converters, so types such as Clan are built by those converters
 * from the server's short keys instead of by field name.
 */
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// JSON through JsonFx, with the game's converters reading the server's short keys.
/// </summary>
public static class JsonHelper
{
	/// <summary>
	/// Built once, when the class is first used, and reused by every JsonTo call.
	/// </summary>
	private static readonly JsonReaderSettings readerSettings = CreateReaderSettings();

	private static JsonReaderSettings CreateReaderSettings()
	{
		JsonReaderSettings settings = new JsonReaderSettings();
		settings.AddTypeConverter(new ChatMessageConverter());
		settings.AddTypeConverter(new RemoteUserProfileConverter());
		settings.AddTypeConverter(new MissionInfoConverter());
		settings.AddTypeConverter(new BlindBuyResultConverter());
		settings.AddTypeConverter(new ClanConverter());
		settings.AddTypeConverter(new UserUnitConverter());
		settings.AddTypeConverter(new UserCrewConverter());
		return settings;
	}

	public static string ToJson<T>(T value)
	{
		return JsonWriter.Serialize(value);
	}

	public static T JsonTo<T>(string json)
	{
		return new JsonReader(json, readerSettings).Deserialize<T>();
	}
}
