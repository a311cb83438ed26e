// Plain stand-in of Unity (UnityEngine): a prefab asset that the game ships under Resources/ as a small description file (.prefab, json).
// Not a Unity type. Resources.Load turns it into a GameObject hierarchy kept outside the scenes, as a prefab asset is; Instantiate clones it.
// The file: { "name": "...", "active": true, "layer": "input", "components": [ { "type": "ParticleSystem", "member": value, ... } ], "children": [ {...} ] }
// A component's other entries set its fields or properties (json values; a string for a Component/GameObject member is a path
// from the prefab's root, "" the root itself). A "Transform" entry sets the transform that every object has.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Prefab
    {
        static GameObject holder;
        /// <summary>
        /// Prefab objects get this valid scene. In Unity a prefab asset's scene is not valid.
        /// </summary>
        static readonly Scene assets = new Scene(new SceneData { name = "(assets)" });
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static GameObject load(string json)
        {
            if (holder == null) { holder = new GameObject("(assets)"); holder.SetActive(false); holder.moveToScene(assets); }
            var links = new List<Action<Transform>>();
            using var doc = JsonDocument.Parse(json);
            GameObject root = build(doc.RootElement, holder.transform, links);
            foreach (var link in links) link(root.transform);
            return root;
        }

        static GameObject build(JsonElement e, Transform parent, List<Action<Transform>> links)
        {
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : "prefab");
            go.transform.SetParent(parent, false);
            go.sceneRef = assets;
            if (e.TryGetProperty("active", out var a) && !a.GetBoolean()) go.SetActive(false);
            if (e.TryGetProperty("layer", out var l)) go.layer = LayerMask.NameToLayer(l.GetString());
            if (e.TryGetProperty("components", out var cs))
                foreach (JsonElement c in cs.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => { try { return x.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
                        .FirstOrDefault(t => (t.FullName == typeName || t.Name == typeName) && typeof(Component).IsAssignableFrom(t));
                    if (type == null) { Debug.LogError("prefab: unknown component type " + typeName); continue; }
                    Component comp = go.GetComponent(type) ?? go.AddComponent(type);
                    foreach (JsonProperty p in c.EnumerateObject().Where(p => p.Name != "type")) set(comp, p, links);
                }
            if (e.TryGetProperty("children", out var children))
                foreach (JsonElement child in children.EnumerateArray()) build(child, go.transform, links);
            return go;
        }

        static void set(Component comp, JsonProperty p, List<Action<Transform>> links)
        {
            FieldInfo f = null;
            for (Type t = comp.GetType(); f == null && t != null; t = t.BaseType) f = t.GetField(p.Name, all | BindingFlags.DeclaredOnly);
            PropertyInfo prop = f == null ? comp.GetType().GetProperty(p.Name, all) : null;
            Type type = f?.FieldType ?? prop?.PropertyType;
            if (type == null || (prop != null && !prop.CanWrite)) { Debug.LogError("prefab: " + comp.GetType().Name + " has no member " + p.Name); return; }
            Action<object> assign = v => { if (f != null) f.SetValue(comp, v); else prop.SetValue(comp, v); };
            if (typeof(Object).IsAssignableFrom(type) && p.Value.ValueKind == JsonValueKind.String)
            {
                string path = p.Value.GetString();
                links.Add(root =>
                {
                    Transform t = path.Length == 0 ? root : root.Find(path);
                    assign(t == null ? null : type == typeof(GameObject) ? t.gameObject : type == typeof(Transform) ? t : (object)t.GetComponent(type));
                });
            }
            else assign(JsonSerializer.Deserialize(p.Value.GetRawText(), type, options));
        }
    }
}
