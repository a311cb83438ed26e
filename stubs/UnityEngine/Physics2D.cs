// Plain stand-in of Unity (UnityEngine): 2D colliders with world bounds and point tests, Physics2D queries against enabled colliders on active objects, layers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value { get; set; }
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "input" };
        public static int NameToLayer(string name) => System.Array.IndexOf(names, name);
        public static int GetMask(params string[] layers) => layers.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | (1 << l));
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Bounds bounds
        {
            get
            {
                Vector2[] c = worldCorners();
                Vector2 min = c[0], max = c[0];
                foreach (Vector2 p in c) { min = Vector2.Min(min, p); max = Vector2.Max(max, p); }
                Bounds b = new Bounds();
                b.SetMinMax(new Vector3(min.x, min.y, transform.position.z), new Vector3(max.x, max.y, transform.position.z));
                return b;
            }
        }
        internal abstract Vector2[] worldCorners();
        internal abstract bool containsLocal(Vector2 local);
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            return containsLocal(new Vector2(local.x, local.y) - offset);
        }
        internal bool live => alive && enabled && gameObject.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2[] worldCorners()
        {
            Vector2 h = size * 0.5f;
            return new[] { new Vector2(-h.x, -h.y), new Vector2(h.x, -h.y), new Vector2(h.x, h.y), new Vector2(-h.x, h.y) }
                .Select(p => (Vector2)transform.TransformPoint(p + offset)).ToArray();
        }
        internal override bool containsLocal(Vector2 p) => Mathf.Abs(p.x) <= size.x * 0.5f && Mathf.Abs(p.y) <= size.y * 0.5f;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Vector2[] worldCorners()
        {
            Vector3 c = transform.TransformPoint(offset);
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
            return new[] { new Vector2(c.x - r, c.y - r), new Vector2(c.x + r, c.y + r) };
        }
        /// <summary>
        /// The point is tested in local space, so under unequal x and y scale the area is an
        /// ellipse, while Unity, like the ray test here, uses a circle scaled by the larger axis.
        /// </summary>
        internal override bool containsLocal(Vector2 p) => p.magnitude <= radius;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        /// <summary>
        /// Unity lets this be set; here it is fixed at true, so queries always hit triggers.
        /// </summary>
        public static bool queriesHitTriggers { get; } = true;

        static IEnumerable<Collider2D> colliders(int layerMask) =>
            Object.FindObjectsOfType<Collider2D>().Where(c => c.live && (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));
        /// <summary>
        /// Results come in the order the colliders are found, while Unity sorts them by increasing
        /// Z.
        /// </summary>
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => colliders(layerMask).Where(c => c.OverlapPoint(point)).ToArray();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in colliders(layerMask))
            {
                Vector2[] poly = c.worldCorners();
                if (c is CircleCollider2D circle) { if (hitCircle(origin, d, circle, out RaycastHit2D h)) hits.Add(h); continue; }
                float best = float.MaxValue; Vector2 normal = Vector2.zero;
                if (c.OverlapPoint(origin)) { best = 0f; normal = -d; }
                for (int i = 0; i < poly.Length; i++)
                {
                    Vector2 a = poly[i], b = poly[(i + 1) % poly.Length], e = b - a;
                    float den = d.x * e.y - d.y * e.x;
                    if (Mathf.Abs(den) < 1e-8f) continue;
                    Vector2 ao = a - origin;
                    float t = (ao.x * e.y - ao.y * e.x) / den, u = (ao.x * d.y - ao.y * d.x) / den;
                    if (t >= 0f && u >= 0f && u <= 1f && t < best) { best = t; normal = new Vector2(e.y, -e.x).normalized; if (Vector2.Dot(normal, d) > 0) normal = -normal; }
                }
                if (best <= distance && best < float.MaxValue) hits.Add(new RaycastHit2D { collider = c, point = origin + d * best, normal = normal, distance = best, fraction = float.IsInfinity(distance) ? 0f : best / distance });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        static bool hitCircle(Vector2 o, Vector2 d, CircleCollider2D c, out RaycastHit2D hit)
        {
            Vector2[] box = c.worldCorners();
            Vector2 center = (box[0] + box[1]) * 0.5f; float r = (box[1].x - box[0].x) * 0.5f;
            Vector2 oc = o - center; float b = Vector2.Dot(oc, d), q = oc.sqrMagnitude - r * r, disc = b * b - q;
            hit = default;
            if (disc < 0f) return false;
            float t = q <= 0f ? 0f : -b - Mathf.Sqrt(disc);
            if (t < 0f) return false;
            Vector2 p = o + d * t;
            // Circle hits leave fraction at 0, unlike box hits here and unlike Unity's hits.
            hit = new RaycastHit2D { collider = c, point = p, normal = q <= 0f ? -d : (p - center).normalized, distance = t };
            return true;
        }
    }

    // 3D physics answers nothing; it keeps its gravity
    public static partial class Physics
    {
        /// <summary>
        /// Unity's gravity can be set; here it stays at (0, -9.81, 0), which is Unity's default.
        /// </summary>
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);
    }
}

namespace UnityEngine
{
    // 3D physics: the game is 2D, so the stand-in's 3D queries answer nothing
    public struct RaycastHit
    {
        public Vector3 point { get; }
    }
    public static partial class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity) { hit = default; return false; }
    }
    // gizmos draw nothing
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
