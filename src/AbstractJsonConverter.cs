/*
 * Reads typed fields from the key-to-value dictionaries that JsonFx hands to a converter's
 * ReadJson. Derived converters such as ClanConverter call one SafeCast helper per field, and each
 * helper goes through GetValueByKey. The caller's default is returned when the key is absent or
 * its value is null.
 */
using System;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;

/// <summary>
/// Base of the converters that read the server's short keys. The SafeCast helpers give the
/// default when a key is missing or null.
/// </summary>
public abstract class AbstractJsonConverter : JsonConverter
{
	protected bool GetValueByKey(Dictionary<string, object> values, string key, out object value)
	{
		return values.TryGetValue(key, out value);
	}

	protected int? SafeCastInt(Dictionary<string, object> values, string key, int? defaultValue)
	{
		object value;
		// Convert.ToInt32 accepts whatever numeric type the parser produced, so a long 7 gives 7
		// and a double 7.6 rounds to 8. A value that cannot be converted throws instead of falling
		// back to the default.
		return GetValueByKey(values, key, out value) && value != null ? Convert.ToInt32(value) : defaultValue;
	}

	protected long? SafeCastLong(Dictionary<string, object> values, string key, long? defaultValue)
	{
		object value;
		return GetValueByKey(values, key, out value) && value != null ? Convert.ToInt64(value) : defaultValue;
	}

	protected double? SafeCastDouble(Dictionary<string, object> values, string key, double? defaultValue)
	{
		object value;
		return GetValueByKey(values, key, out value) && value != null ? Convert.ToDouble(value) : defaultValue;
	}

	protected string SafeCastString(Dictionary<string, object> values, string key, string defaultValue)
	{
		object value;
		return GetValueByKey(values, key, out value) && value != null ? Convert.ToString(value) : defaultValue;
	}

	protected T SafeCasObject<T>(Dictionary<string, object> values, string key, T defaultValue)
	{
		object value;
		// Unlike the other helpers this one does no conversion, so a value of another type (for
		// example a boxed long when T is int) yields the default.
		return GetValueByKey(values, key, out value) && value is T ? (T)value : defaultValue;
	}
}
