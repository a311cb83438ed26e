// Plain stand-in of Unity (UnityEngine): PlayerPrefs kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;
        /// <summary>
        /// Unity keeps prefs elsewhere (the registry on Windows), not in a file under
        /// persistentDataPath.
        /// </summary>
        static string file => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        static Dictionary<string, object> prefs()
        {
            if (values != null && loadedFrom == file) return values;
            values = new Dictionary<string, object>();
            loadedFrom = file;
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] p = line.Split('\t');
                    if (p.Length < 3) continue;
                    string v = System.Uri.UnescapeDataString(p[2]);
                    values[System.Uri.UnescapeDataString(p[0])] = p[1] == "i" ? int.Parse(v) : p[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                }
            return values;
        }
        /// <summary>
        /// Every change is written to disk at once, while Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void set(string key, object value) { prefs()[key] = value; Save(); }

        public static void SetInt(string key, int value) => set(key, value);
        public static void SetFloat(string key, float value) => set(key, value);
        public static void SetString(string key, string value) => set(key, value ?? string.Empty);
        public static int GetInt(string key, int defaultValue = 0) => prefs().TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => prefs().TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => prefs().TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => prefs().ContainsKey(key);
        public static void DeleteKey(string key) { if (prefs().Remove(key)) Save(); }
        public static void DeleteAll() { prefs().Clear(); Save(); }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(file, prefs().Select(kv => System.Uri.EscapeDataString(kv.Key) + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
                + System.Uri.EscapeDataString(System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
    }
}
