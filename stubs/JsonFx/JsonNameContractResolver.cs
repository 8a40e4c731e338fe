// Stand-in for the JsonFx library (Pathfinding.Serialization.JsonFx), handing on to Newtonsoft.Json: member names as [JsonName] gives them.
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Pathfinding.Serialization.JsonFx
{
	internal class JsonNameContractResolver : DefaultContractResolver
	{
		public static readonly JsonNameContractResolver instance = new JsonNameContractResolver();

		protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
		{
			JsonProperty property = base.CreateProperty(member, memberSerialization);
			var name = member.GetCustomAttribute<JsonNameAttribute>();
			if (name != null)
				property.PropertyName = name.jsonName;
			return property;
		}
	}
}
