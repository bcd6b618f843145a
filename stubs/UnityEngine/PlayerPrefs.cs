// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, saved settings kept in a text file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Values are kept in memory; Save (and Application.Quit) writes them to
	/// "&lt;persistentDataPath&gt;/PlayerPrefs.txt", one "key TAB type TAB value" a line with
	/// backslash escapes. The file is read at the first access after the start (or
	/// EngineLoop.Restart).
	/// </summary>
	public sealed class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";

		static Dictionary<string, object> s_Values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values == null)
					s_Values = Load();
				return s_Values;
			}
		}

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FileName); }
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? "";
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		/// <summary>Writes all values to the file.</summary>
		public static void Save()
		{
			var text = new StringBuilder();
			foreach (var pair in Values)
			{
				string type;
				string value;
				if (pair.Value is int)
				{
					type = "int";
					value = ((int)pair.Value).ToString(CultureInfo.InvariantCulture);
				}
				else if (pair.Value is float)
				{
					type = "float";
					value = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
				}
				else
				{
					type = "string";
					value = (string)pair.Value;
				}
				text.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			// Saving writes one UTF-8 text file under persistentDataPath, unlike Unity, which
			// keeps saved preferences in each platform's own store, such as the registry on
			// Windows.
			File.WriteAllText(FilePath, text.ToString(), Encoding.UTF8);
		}

		/// <summary>Forgets the values in memory; the next access reads the file again (EngineLoop.Restart).</summary>
		internal static void Unload()
		{
			s_Values = null;
		}

		static Dictionary<string, object> Load()
		{
			var values = new Dictionary<string, object>();
			if (!File.Exists(FilePath))
				return values;
			foreach (var line in File.ReadAllText(FilePath, Encoding.UTF8).Split('\n'))
			{
				var parts = line.Split('\t');
				if (parts.Length != 3)
					continue;
				var key = Unescape(parts[0]);
				var value = Unescape(parts[2]);
				switch (parts[1])
				{
					case "int":
						values[key] = int.Parse(value, CultureInfo.InvariantCulture);
						break;
					case "float":
						values[key] = float.Parse(value, CultureInfo.InvariantCulture);
						break;
					default:
						values[key] = value;
						break;
				}
			}
			return values;
		}

		static string Escape(string text)
		{
			return text.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string text)
		{
			var result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\\' && i + 1 < text.Length)
				{
					char next = text[++i];
					result.Append(next == 't' ? '\t' : next == 'n' ? '\n' : next == 'r' ? '\r' : next);
				}
				else
				{
					result.Append(c);
				}
			}
			return result.ToString();
		}
	}
}
