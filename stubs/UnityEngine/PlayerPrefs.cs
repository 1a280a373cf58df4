// Stands in for the Unity engine: PlayerPrefs, int, float and string keys in memory, written through to a text file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>File format: one key a line, "i", "f" or "s", a tab, the key, a tab, the value; backslash, tab,
	/// newline and carriage return escaped.</summary>
	public partial class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();
		static string s_Path = "PlayerPrefs.txt";
		static bool s_Loaded;

		/// <summary>Host only: loads that file if it exists and writes every later change through to it.</summary>
		public static void UseFile(string path)
		{
			s_Path = path;
			s_Loaded = false;
			Load();
		}

		internal static void Reset()
		{
			s_Values.Clear();
			s_Path = null;
			s_Loaded = true;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key) is int v ? v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Get(key) is float v ? v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key) is string v ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) { return Get(key) != null; }

		public static void DeleteKey(string key)
		{
			Load();
			s_Values.Remove(key);
			// DeleteKey and DeleteAll also write the file straight away here, unlike Unity, which
			// holds the deletion in memory until it saves.
			Save();
		}

		public static void DeleteAll()
		{
			Load();
			s_Values.Clear();
			Save();
		}

		public static void Save()
		{
			if (s_Path == null)
				return;
			var text = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in s_Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value);
				text.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(s_Path, text.ToString());
		}

		static object Get(string key)
		{
			Load();
			return s_Values.TryGetValue(key, out object value) ? value : null;
		}

		static void Set(string key, object value)
		{
			Load();
			s_Values[key] = value;
			// Each Set rewrites the whole file at once in this stub, while Unity keeps changes in
			// memory until Save is called or the application quits.
			Save();
		}

		static void Load()
		{
			if (s_Loaded)
				return;
			s_Loaded = true;
			s_Values.Clear();
			if (s_Path == null || !File.Exists(s_Path))
				return;
			foreach (string line in File.ReadAllText(s_Path).Split('\n'))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i")
					s_Values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f")
					s_Values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else
					s_Values[key] = value;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			var text = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				text.Append(c);
			}
			return text.ToString();
		}
	}
}
