// Stand-in for the JsonFx library (Pathfinding.Serialization.JsonFx), handing on to Newtonsoft.Json: reading JSON into objects.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonReader
	{
		private readonly string input;
		private readonly JsonReaderSettings settings;

		public JsonReader(string input, JsonReaderSettings settings)
		{
			this.input = input;
			this.settings = settings;
		}

		public T Deserialize<T>()
		{
			var newtonsoft = new JsonSerializerSettings();
			newtonsoft.ContractResolver = JsonNameContractResolver.instance;
			newtonsoft.DateParseHandling = DateParseHandling.None;
			newtonsoft.MetadataPropertyHandling = MetadataPropertyHandling.Ignore;
			newtonsoft.NullValueHandling = NullValueHandling.Ignore;
			newtonsoft.Converters.Add(new ConverterAdapter(settings.converters));
			return JsonConvert.DeserializeObject<T>(input, newtonsoft);
		}
	}
}
