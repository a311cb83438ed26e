// Plain stand-in of Unity (UnityEngine): Resources loads what the host part registered, or the files that the game ships under Resources/
// (text as TextAsset, a .json file as a ScriptableObject of the asked type, a .prefab file as a GameObject: see Prefab.cs); art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string _text;
        public TextAsset() : this(string.Empty) { }
        public TextAsset(string text) { _text = text; }
        public string text => _text;
        public override string ToString() => _text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> registered = new Dictionary<string, Func<Object>>();
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out Func<Object> make))
            {
                if (!cache.TryGetValue(path, out Object o) || o == null) cache[path] = o = make();
                return type.IsInstanceOfType(o) ? o : null;
            }
            string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(root, path)))
                ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(root, path)), Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            if (file.EndsWith(".prefab"))
            {
                if (!cache.TryGetValue(path, out Object prefab) || prefab == null) cache[path] = prefab = Prefab.load(File.ReadAllText(file));
                return type.IsInstanceOfType(prefab) ? prefab : null;
            }
            string text = File.ReadAllText(file);
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(Object)) { asset = ScriptableObject.CreateInstance(type); JsonUtility.FromJsonOverwrite(text, asset); }
            else asset = new TextAsset(text);
            asset.name = Path.GetFileName(path);
            return type.IsInstanceOfType(asset) ? asset : null;
        }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.FindObjectsOfType<T>(true).Concat(cache.Values.OfType<T>()).ToArray();
        /// <summary>
        /// Completes at once and frees nothing, while Unity's call unloads assets that are no
        /// longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.finish(); return op; }
    }

    public static class JsonUtility
    {
        public static void FromJsonOverwrite(string json, object target)
        {
            using var doc = System.Text.Json.JsonDocument.Parse(json);
            foreach (var p in doc.RootElement.EnumerateObject())
            {
                var f = target.GetType().GetField(p.Name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                // Every instance field whose name matches is filled, private ones included,
                // whereas Unity's JsonUtility fills only public fields and those marked
                // SerializeField.
                if (f != null) f.SetValue(target, System.Text.Json.JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
            }
        }
    }
}
