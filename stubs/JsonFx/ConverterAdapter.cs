// Stand-in for the JsonFx library (Pathfinding.Serialization.JsonFx), handing on to Newtonsoft.Json: the registered converters and untyped values read as JsonFx reads them.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pathfinding.Serialization.JsonFx
{
	internal class ConverterAdapter : Newtonsoft.Json.JsonConverter
	{
		private readonly List<JsonConverter> converters;

		public ConverterAdapter(List<JsonConverter> converters)
		{
			this.converters = converters;
		}

		public override bool CanWrite
		{
			get { return false; }
		}

		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(object) || Find(objectType) != null;
		}

		public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			object value = ToPlain(JToken.Load(reader));
			if (objectType == typeof(object) || value == null)
				return value;
			var values = value as Dictionary<string, object>;
			if (values == null)
				throw new JsonSerializationException("Expected a JSON object for " + objectType + " at " + reader.Path);
			return Find(objectType).ReadJson(objectType, values);
		}

		public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		private JsonConverter Find(Type type)
		{
			foreach (JsonConverter converter in converters)
			{
				if (converter.CanConvert(type))
					return converter;
			}
			return null;
		}

		private static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
			case JTokenType.Object:
				var values = new Dictionary<string, object>();
				foreach (JProperty property in ((JObject)token).Properties())
					values[property.Name] = ToPlain(property.Value);
				return values;
			case JTokenType.Array:
				object[] items = token.Select(ToPlain).ToArray();
				if (items.Length == 0 || items.Any(item => item == null))
					return items;
				Type type = items[0].GetType();
				if (items.Any(item => item.GetType() != type))
					return items;
				var array = Array.CreateInstance(type, items.Length);
				items.CopyTo(array, 0);
				return array;
			case JTokenType.Integer:
				object number = ((JValue)token).Value;
				if (number is long)
				{
					long whole = (long)number;
					if (whole >= int.MinValue && whole <= int.MaxValue)
						return (int)whole;
					return whole;
				}
				return Convert.ToDouble(number);
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return ((JValue)token).Value;
			}
		}
	}
}
