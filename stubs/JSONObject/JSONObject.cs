// Stand-in for the JSONObject library (a small JSON DOM), parsing and printing through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	private enum Kind
	{
		Null,
		Bool,
		Number,
		String,
		Array,
		Object
	}

	private Kind kind;
	private bool b;
	private List<string> keys;

	public double n;
	public string str;
	public List<JSONObject> list = new List<JSONObject>();

	public float f
	{
		get { return (float)n; }
	}

	/// <summary>
	/// Parses the text. A strict parse throws on malformed text; otherwise malformed text gives a
	/// null object.
	/// </summary>
	public JSONObject(string text, bool strict)
	{
		JToken token;
		try
		{
			token = JToken.Parse(text, new JsonLoadSettings { CommentHandling = CommentHandling.Ignore });
		}
		catch (JsonReaderException)
		{
			if (strict)
				throw;
			return;
		}
		Fill(token);
	}

	private JSONObject(JToken token)
	{
		Fill(token);
	}

	private void Fill(JToken token)
	{
		switch (token.Type)
		{
		case JTokenType.Object:
			kind = Kind.Object;
			keys = new List<string>();
			foreach (JProperty property in ((JObject)token).Properties())
			{
				keys.Add(property.Name);
				list.Add(new JSONObject(property.Value));
			}
			break;
		case JTokenType.Array:
			kind = Kind.Array;
			foreach (JToken item in (JArray)token)
				list.Add(new JSONObject(item));
			break;
		case JTokenType.Integer:
		case JTokenType.Float:
			kind = Kind.Number;
			n = token.Value<double>();
			break;
		case JTokenType.Boolean:
			kind = Kind.Bool;
			b = token.Value<bool>();
			break;
		case JTokenType.String:
			kind = Kind.String;
			str = token.Value<string>();
			break;
		}
	}

	/// <summary>
	/// The value under the key of an object, or null when the key is missing or this is no object.
	/// </summary>
	public JSONObject GetField(string name)
	{
		if (kind != Kind.Object)
			return null;
		int index = keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}

	public override string ToString()
	{
		return ToToken().ToString(Formatting.None);
	}

	private JToken ToToken()
	{
		switch (kind)
		{
		case Kind.Object:
			var obj = new JObject();
			for (int i = 0; i < list.Count; i++)
				obj[keys[i]] = list[i].ToToken();
			return obj;
		case Kind.Array:
			var array = new JArray();
			foreach (JSONObject item in list)
				array.Add(item.ToToken());
			return array;
		case Kind.Number:
			if (n == Math.Floor(n) && Math.Abs(n) < 9e15)
				return new JValue((long)n);
			return new JValue(n);
		case Kind.Bool:
			return new JValue(b);
		case Kind.String:
			return new JValue(str);
		default:
			return JValue.CreateNull();
		}
	}
}
