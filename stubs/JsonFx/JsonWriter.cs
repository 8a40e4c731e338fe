// Stand-in for the JsonFx library (Pathfinding.Serialization.JsonFx), handing on to Newtonsoft.Json: writing objects as JSON.
using Newtonsoft.Json;

namespace Pathfinding.Serialization.JsonFx
{
	public class JsonWriter
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = JsonNameContractResolver.instance
		};

		public static string Serialize(object value)
		{
			return JsonConvert.SerializeObject(value, settings);
		}
	}
}
