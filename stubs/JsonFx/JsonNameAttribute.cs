// Stand-in for the JsonFx library (Pathfinding.Serialization.JsonFx), handing on to Newtonsoft.Json: the attribute renaming a member in JSON.
using System;

namespace Pathfinding.Serialization.JsonFx
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class JsonNameAttribute : Attribute
	{
		internal readonly string jsonName;

		public JsonNameAttribute(string jsonName)
		{
			this.jsonName = jsonName;
		}
	}
}
