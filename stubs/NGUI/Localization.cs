// Stand-in for the NGUI library: Localization, the English table read from Resources/Localization.txt.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lines "key = text"; blank lines and lines starting with // are skipped, \n in a text is a line break. A missing key is returned as it is.</summary>
public static class Localization
{
	static TextAsset mAsset;
	static readonly Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static string Get(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return key;
		}
		Load();
		string text;
		return mDictionary.TryGetValue(key, out text) ? text : key;
	}

	static void Load()
	{
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == mAsset)
		{
			return;
		}
		mAsset = asset;
		mDictionary.Clear();
		if (asset == null)
		{
			return;
		}
		foreach (string raw in asset.text.Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (line.Length == 0 || line.StartsWith("//") || eq <= 0)
			{
				continue;
			}
			mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}
}
