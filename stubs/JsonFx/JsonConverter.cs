// Stand-in for the JsonFx library (Pathfinding.Serialization.JsonFx), handing on to Newtonsoft.Json: the base of the game's type converters.
using System;
using System.Collections.Generic;

namespace Pathfinding.Serialization.JsonFx
{
	/// <summary>
	/// Takes over reading of the types it can convert. The JSON object arrives as a dictionary:
	/// nested objects as Dictionary&lt;string, object&gt;, arrays as arrays (typed when all items share
	/// one type, e.g. int[], else object[]), whole numbers as int (long when too big), other numbers
	/// as double, then string, bool or null.
	/// </summary>
	public abstract class JsonConverter
	{
		public abstract bool CanConvert(Type type);

		public abstract object ReadJson(Type type, Dictionary<string, object> values);
	}
}
