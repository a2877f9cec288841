// Stands in for Unity's PlayerPrefs: the values live in a plain text file at Engine.PrefsPath (one "key<TAB>type<TAB>value"
// a line), read on first use (again when the path changes) and written at each change, as a device keeps them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> _values;
		static string _loadedFrom;

		static Dictionary<string, object> Values
		{
			get
			{
				if (_values != null && _loadedFrom == Engine.PrefsPath)
					return _values;
				_values = new Dictionary<string, object>();
				_loadedFrom = Engine.PrefsPath;
				if (File.Exists(_loadedFrom))
					foreach (string line in File.ReadAllLines(_loadedFrom))
					{
						string[] parts = line.Split('\t');
						if (parts.Length != 3)
							continue;
						string key = Unescape(parts[0]), value = Unescape(parts[2]);
						if (parts[1] == "i")
							_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
						else
							_values[key] = value;
					}
				return _values;
			}
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "i" : "s";
				string value = Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
			}
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_loadedFrom)));
				File.WriteAllText(_loadedFrom, sb.ToString());
			}
			catch (Exception e)
			{
				Debug.LogWarning("PlayerPrefs could not be written to " + _loadedFrom + ": " + e.Message);
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			// Each Set writes the whole file at once. Unity keeps changes in memory until Save is
			// called or the application quits.
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}
}
