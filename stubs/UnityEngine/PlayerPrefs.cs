// Stand-in for UnityEngine.PlayerPrefs: kept in a JSON file under Application.persistentDataPath, written on
// Save and on quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	/// <summary>
	/// Values are read from the file lazily and read again whenever persistentDataPath changes.
	/// Ints and floats are stored as long and double, the number types Json.NET gives back, so a
	/// GetInt on a key set with SetFloat falls back to the default.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _values;
		private static string _loadedFrom;

		private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		private static Dictionary<string, object> Values
		{
			get
			{
				if (_values == null || _loadedFrom != FilePath)
				{
					_loadedFrom = FilePath;
					_values = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
						: new Dictionary<string, object>();
				}
				return _values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Values[key] = (long)value; }
		public static void SetFloat(string key, float value) { Values[key] = (double)value; }
		public static void SetString(string key, string value) { Values[key] = value; }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
		}

		/// <summary>Forgets what is in memory so that the next read comes from the file (a new run).</summary>
		internal static void Unload() { _values = null; }
	}
}
