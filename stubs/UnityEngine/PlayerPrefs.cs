// Stand-in for Unity's PlayerPrefs (the Unity engine can't be had here): a real key-value store kept in a JSON file
// (Engine.PrefsPath) that survives runs; Save writes it.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> sValues;
        static string sLoadedFrom;

        static Dictionary<string, string[]> Values
        {
            get
            {
                // The store is read on first use and read again whenever Engine.PrefsPath changes,
                // which drops unsaved values; Unity has no such switch.
                if (sValues == null || sLoadedFrom != Engine.PrefsPath)
                {
                    sLoadedFrom = Engine.PrefsPath;
                    sValues = File.Exists(sLoadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(sLoadedFrom))
                        : new Dictionary<string, string[]>();
                }
                return sValues;
            }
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
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = new string[] { "string", value };
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = new string[] { "int", value.ToString(CultureInfo.InvariantCulture) };
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = new string[] { "float", value.ToString("R", CultureInfo.InvariantCulture) };
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == "string" ? v[1] : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == "int" ? int.Parse(v[1], CultureInfo.InvariantCulture) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string[] v;
            return Values.TryGetValue(key, out v) && v[0] == "float" ? float.Parse(v[1], CultureInfo.InvariantCulture) : defaultValue;
        }

        /// <summary>
        /// Only this method, which DeleteAll also calls, writes the file; Unity also saves prefs by
        /// itself when the application quits.
        /// </summary>
        public static void Save()
        {
            string directory = Path.GetDirectoryName(Engine.PrefsPath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(Engine.PrefsPath, JsonSerializer.Serialize(Values));
        }
    }
}
