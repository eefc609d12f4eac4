// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): int/string values kept in PlayerPrefs.json under
// EngineHost.DataPath; loaded on first use (again after EngineHost.Reset or a new DataPath), written on every change and on Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Entry
		{
			public string type { get; set; }
			public string value { get; set; }
		}

		static readonly JsonSerializerOptions s_indented = new JsonSerializerOptions { WriteIndented = true };
		static Dictionary<string, Entry> s_values;

		internal static string FilePath => Path.Combine(EngineHost.DataPath, "PlayerPrefs.json");

		static Dictionary<string, Entry> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, Entry>();
					string path = FilePath;
					if (File.Exists(path))
					{
						try
						{
							s_values = JsonSerializer.Deserialize<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>();
						}
						catch (JsonException e)
						{
							Debug.LogError("PlayerPrefs file unreadable, starting empty: " + e.Message);
						}
					}
				}
				return s_values;
			}
		}

		static void Set(string key, string type, string value)
		{
			Values[key] = new Entry { type = type, value = value };
			Save();
		}

		public static void SetInt(string key, int value) => Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		public static void SetString(string key, string value) => Set(key, "string", value ?? "");

		/// <summary>The stored int, or defaultValue when the key is missing or holds another type.</summary>
		public static int GetInt(string key, int defaultValue = 0)
		{
			if (Values.TryGetValue(key, out Entry e) && e.type == "int" && int.TryParse(e.value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
				return v;
			return defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			if (Values.TryGetValue(key, out Entry e) && e.type == "string")
				return e.value;
			return defaultValue;
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		/// <summary>Writes the file (EngineHost.DataPath makes sure its folder exists).</summary>
		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, s_indented));
		}

		/// <summary>Forgets the cached values; the next use reads the file again.</summary>
		internal static void Unload() => s_values = null;
	}
}
