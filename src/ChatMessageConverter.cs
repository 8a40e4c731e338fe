/*
 * Builds a ChatMessage from a decoded JSON dictionary with short keys. Each key maps to one field
 * through the base class's SafeCast helpers, with null passed as the default. The type argument is
 * not used.
 */
using System;
using System.Collections.Generic;
using Chat.Message;

public class ChatMessageConverter : AbstractJsonConverter
{
	public override bool CanConvert(Type type)
	{
		return type == typeof(ChatMessage);
	}
	
	public override object ReadJson(Type type, Dictionary<string, object> values)
	{
		var result = new ChatMessage();
		result.stamp    = SafeCastLong(values, "s", null);
		result.userId   = SafeCastInt(values, "u", null);
		result.userName = SafeCastString(values, "n", null);
		result.message  = SafeCastString(values, "m", null);
		result.clanId   = SafeCastInt(values, "ci", null);
		result.clanName = SafeCastString(values, "cn", null);
		result.level    = SafeCastInt(values, "l", null);
		result.channel  = SafeCastInt(values, "c", null);
		return result;
	}
}
