// Stands in for NGUI's Localization: Get looks the key up in the column of the current language of the
// table in Resources "Localization" (CSV: a header "KEY,English,Russian,...", then one key per line), and
// gives the key back when there is no table, key or text.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string mLanguage = "English";
	static string[] mLanguages;
	static Dictionary<string, string[]> mTable;

	static Localization()
	{
		EngineHost.OnReset += () =>
		{
			mLanguage = "English";
			mLanguages = null;
			mTable = null;
		};
	}

	/// <summary>Setting it reads the table again at the next Get.</summary>
	public static string language
	{
		get { return mLanguage; }
		set
		{
			mLanguage = value;
			mTable = null;
		}
	}

	public static string Get(string key)
	{
		if (mTable == null) Load();
		int column = Array.IndexOf(mLanguages, mLanguage) + 1;
		string[] row;
		if (key == null || column < 1 || !mTable.TryGetValue(key, out row) || column >= row.Length || row[column] == "") return key;
		return row[column];
	}

	static void Load()
	{
		mLanguages = new string[0];
		mTable = new Dictionary<string, string[]>();
		TextAsset asset = Resources.Load("Localization", typeof(TextAsset)) as TextAsset;
		if (asset == null || string.IsNullOrEmpty(asset.text)) return;
		string[] lines = asset.text.Replace("\r", "").Split('\n');
		string[] header = SplitCsv(lines[0]);
		mLanguages = new string[header.Length - 1];
		Array.Copy(header, 1, mLanguages, 0, mLanguages.Length);
		for (int i = 1; i < lines.Length; i++)
		{
			string[] row = SplitCsv(lines[i]);
			if (row[0] != "") mTable[row[0]] = row;
		}
	}

	/// <summary>One CSV line: fields split at commas, a quoted field may hold commas and doubled quotes.</summary>
	static string[] SplitCsv(string line)
	{
		List<string> fields = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < line.Length; i++)
		{
			char c = line[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < line.Length && line[i + 1] == '"') field.Append(line[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',')
			{
				fields.Add(field.ToString());
				field.Clear();
			}
			else field.Append(c);
		}
		fields.Add(field.ToString());
		return fields.ToArray();
	}
}
