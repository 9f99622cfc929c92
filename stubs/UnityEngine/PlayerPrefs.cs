// Stand-in for the Unity engine: PlayerPrefs, kept in PlayerPrefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Saved key/value pairs. They are read from PlayerPrefs.json in the persistent data path when first used, and Save writes them there.
	/// </summary>
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";

		private static Dictionary<string, JsonElement> _values;
		private static string _loadedFrom;

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, FileName);
				if (_values == null || _loadedFrom != file)
				{
					_loadedFrom = file;
					_values = File.Exists(file)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) ?? new Dictionary<string, JsonElement>()
						: new Dictionary<string, JsonElement>();
				}
				return _values;
			}
		}

		/// <summary>Stores an int.</summary>
		public static void SetInt(string key, int value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
		}

		/// <summary>The int stored under the key, or defaultValue.</summary>
		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
		}

		/// <summary>Stores a float.</summary>
		public static void SetFloat(string key, float value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
		}

		/// <summary>The float stored under the key, or defaultValue.</summary>
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}

		/// <summary>Stores a string.</summary>
		public static void SetString(string key, string value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
		}

		/// <summary>The string stored under the key, or defaultValue.</summary>
		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		/// <summary>True when the key is stored.</summary>
		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		/// <summary>Removes the key.</summary>
		public static void DeleteKey(string key)
		{
			Values.Remove(key);
		}

		/// <summary>Removes every key.</summary>
		public static void DeleteAll()
		{
			Values.Clear();
		}

		/// <summary>Writes the pairs to PlayerPrefs.json.</summary>
		public static void Save()
		{
			Dictionary<string, JsonElement> values = Values;
			File.WriteAllText(_loadedFrom, JsonSerializer.Serialize(values));
		}

		/// <summary>Forgets the pairs not saved; the next use reads the file again.</summary>
		internal static void Reset()
		{
			_values = null;
			_loadedFrom = null;
		}
	}
}
