// Stand-in for Unity's PlayerPrefs (engine not available here): kept in a JSON file of the run's data folder,
// each key as [type, value].
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		static string s_path;

		internal static void Open(string path)
		{
			s_path = path;
			s_values.Clear();
			if (!File.Exists(path)) return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
			{
				foreach (JsonProperty p in doc.RootElement.EnumerateObject())
				{
					JsonElement value = p.Value[1];
					switch (p.Value[0].GetString())
					{
						case "int": s_values[p.Name] = value.GetInt32(); break;
						case "float": s_values[p.Name] = value.GetSingle(); break;
						default: s_values[p.Name] = value.GetString(); break;
					}
				}
			}
		}

		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static void SetFloat(string key, float value) { s_values[key] = value; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return s_values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return s_values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return s_values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteKey(string key) { s_values.Remove(key); }
		public static void DeleteAll() { s_values.Clear(); }

		public static void Save()
		{
			if (s_path == null) return;
			var typed = new Dictionary<string, object[]>();
			foreach (KeyValuePair<string, object> pair in s_values)
				typed[pair.Key] = new[] { pair.Value is int ? "int" : pair.Value is float ? "float" : "string", pair.Value };
			File.WriteAllText(s_path, JsonSerializer.Serialize(typed, new JsonSerializerOptions { WriteIndented = true }));
		}
	}
}
