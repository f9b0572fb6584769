// Stand-in for Unity's PlayerPrefs: the values live in PlayerPrefs.json inside the folder
// Application.persistentDataPath names (the GAME_DATA_DIR environment variable), read on first
// use and written on every change and on Save().
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string file;

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
					values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static string GetString(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : "";
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		// Written to a temporary file first, so a stopped run never leaves half a file.
		public static void Save()
		{
			string json = JsonConvert.SerializeObject(Values, Formatting.Indented);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file + ".tmp", json);
			File.Move(file + ".tmp", file, true);
		}

		// Not Unity's: drops the values in memory, so the next use reads the folder that
		// GAME_DATA_DIR names now.
		public static void ResetForHost()
		{
			values = null;
		}
	}
}
