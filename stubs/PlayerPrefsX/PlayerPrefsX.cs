// Stand-in for PlayerPrefsX, the community "array prefs" script: each int or string array is kept as one
// string in the engine's PlayerPrefs, under the caller's own key (so PlayerPrefs.HasKey sees it).
// Int arrays are written as "1,2,3". Each string entry is written as its length, a colon and its text,
// and a null entry as "~", so that any string, the empty one and null all come back as they were.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetIntArray(string key, int[] intArray)
	{
		PlayerPrefs.SetString(key, string.Join(",", Array.ConvertAll(intArray, i => i.ToString(CultureInfo.InvariantCulture))));
	}

	public static int[] GetIntArray(string key)
	{
		var text = PlayerPrefs.GetString(key, "");
		if (text.Length == 0)
			return new int[0];
		return Array.ConvertAll(text.Split(','), s => int.Parse(s, CultureInfo.InvariantCulture));
	}

	public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey(key))
			return GetIntArray(key);
		var array = new int[defaultSize];
		Array.Fill(array, defaultValue);
		return array;
	}

	public static void SetStringArray(string key, string[] stringArray)
	{
		var text = new StringBuilder();
		foreach (var s in stringArray)
		{
			if (s == null)
				text.Append('~');
			else
				text.Append(s.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(s);
		}
		PlayerPrefs.SetString(key, text.ToString());
	}

	public static string[] GetStringArray(string key)
	{
		var text = PlayerPrefs.GetString(key, "");
		var list = new List<string>();
		var i = 0;
		while (i < text.Length)
		{
			if (text[i] == '~')
			{
				list.Add(null);
				i++;
				continue;
			}
			var colon = text.IndexOf(':', i);
			var length = int.Parse(text.Substring(i, colon - i), CultureInfo.InvariantCulture);
			list.Add(text.Substring(colon + 1, length));
			i = colon + 1 + length;
		}
		return list.ToArray();
	}

	public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
	{
		if (PlayerPrefs.HasKey(key))
			return GetStringArray(key);
		var array = new string[defaultSize];
		Array.Fill(array, defaultValue);
		return array;
	}
}
