// Plain stand-in of Unity (UnityEngine): renderers, sprites, textures and materials as data holders that draw nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }
    public enum SpriteDrawMode { Simple, Sliced, Tiled }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, while Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 1;
        public virtual int height { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
    }

    public class RenderTexture : Texture
    {
        public int depth;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0.2f));
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "sprite" };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? "material"; }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        T get<T>(string key, T def) => props.TryGetValue(key, out object v) && v is T t ? t : def;
        public void SetColor(string name, Color value) => props[name] = value;
        public Color GetColor(string name) => get(name, Color.white);
        public void SetInt(string name, int value) => props[name] = (float)value;
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Texture GetTexture(string name) => get<Texture>(name, null);
        public void SetTextureOffset(string name, Vector2 value) => props[name + "#offset"] = value;
        public Vector2 GetTextureOffset(string name) => get(name + "#offset", Vector2.zero);
        public void SetTextureScale(string name, Vector2 value) => props[name + "#scale"] = value;
        public Vector2 GetTextureScale(string name) => get(name + "#scale", Vector2.one);
        public bool SetPass(int pass) => true;
    }

    public class Renderer : Component
    {
        bool _enabled = true;
        Material[] _materials = { new Material((Shader)null) { name = "Default-Material" } };
        public bool enabled { get => _enabled; set => _enabled = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// material and sharedMaterial return the same object here, while in Unity reading material
        /// gives the renderer its own copy, so changes to it leave other renderers alone.
        /// </summary>
        public Material material { get => _materials[0]; set => _materials[0] = value; }
        public Material sharedMaterial { get => _materials[0]; set => _materials[0] = value; }
        public Material[] materials { get => _materials; set => _materials = value; }
        /// <summary>
        /// Any renderer without an override, LineRenderer included, reports a zero-size box at its
        /// transform's position, whereas Unity computes world bounds from what the renderer draws.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
        public SpriteDrawMode drawMode { get; set; }
        public SpriteMaskInteraction maskInteraction { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = sprite.bounds;
                if (drawMode != SpriteDrawMode.Simple) local = new Bounds(local.center, new Vector3(size.x, size.y, local.size.z));
                Vector3 a = transform.TransformPoint(local.min), b = transform.TransformPoint(local.max);
                Vector3 c = transform.TransformPoint(new Vector3(local.min.x, local.max.y, 0)), d = transform.TransformPoint(new Vector3(local.max.x, local.min.y, 0));
                Bounds w = new Bounds(a, Vector3.zero);
                w.Encapsulate(b); w.Encapsulate(c); w.Encapsulate(d);
                return w;
            }
        }
    }

    /// <summary>
    /// Without a TextMesh this falls back to the zero-size box, while Unity measures the mesh of
    /// the MeshFilter.
    /// </summary>
    public class MeshRenderer : Renderer { public override Bounds bounds => GetComponent<TextMesh>() is TextMesh t ? t.bounds() : base.bounds; }

}
