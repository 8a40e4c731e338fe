// Stand-in for the JsonFx library (Pathfinding.Serialization.JsonFx), handing on to Newtonsoft.Json: the reader's settings.
using System.Collections.Generic;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonReaderSettings
	{
		internal readonly List<JsonConverter> converters = new List<JsonConverter>();

		public void AddTypeConverter(JsonConverter converter)
		{
			converters.Add(converter);
		}
	}
}
