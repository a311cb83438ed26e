// Plain stand-in of Unity (UnityEngine): the player loop, the lifecycle of behaviours, coroutines, destruction and instantiation.
// Not a Unity type: the engine's inner workings, driven by the host part (Host) a frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        static readonly HashSet<Behaviour> enabledCalled = new HashSet<Behaviour>();
        static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int deferAwake;
        internal static readonly List<Component> deferred = new List<Component>();

        internal static void register(GameObject go) => gameObjects.Add(go);
        internal static void register(Component c) => components.Add(c);
        internal static IEnumerable<GameObject> liveGameObjects() => gameObjects.Where(g => g.alive && g.sceneRef.isLoaded).ToList();

        internal static MethodInfo findMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static object call(Object target, string name, object arg = null)
        {
            MethodInfo m = findMethod(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        /// <summary>
        /// A name that no component defines is skipped silently here, where Unity's SendMessage
        /// logs an error unless it is told that no receiver is required.
        /// </summary>
        internal static void sendMessage(Object target, string name, object arg)
        {
            if (target is GameObject go) { foreach (Component c in go.components.ToList()) if (c is MonoBehaviour && c.alive) call(c, name, arg); }
            else call(target, name, arg);
        }

        // lifecycle -----------------------------------------------------------------
        internal static void componentAdded(Component c)
        {
            if (c is not Behaviour b || !c.gameObject.activeInHierarchy) return;
            if (deferAwake > 0) { deferred.Add(c); return; }
            awake(b);
        }
        internal static void flushDeferred()
        {
            List<Component> list = deferred.ToList();
            deferred.Clear();
            foreach (Component c in list) if (c.alive && c.gameObject.activeInHierarchy) awake((Behaviour)c);
        }
        static void awake(Behaviour b)
        {
            if (awoken.Add(b)) call(b, "Awake");
            if (b.alive) refreshEnabled(b);
        }
        static void refreshEnabled(Behaviour b)
        {
            bool on = b.alive && b.enabled && b.gameObject.activeInHierarchy;
            if (on && !enabledCalled.Contains(b)) { enabledCalled.Add(b); call(b, "OnEnable"); }
            else if (!on && enabledCalled.Contains(b)) { enabledCalled.Remove(b); call(b, "OnDisable"); }
        }
        internal static void enabledChanged(Behaviour b)
        {
            if (awoken.Contains(b)) refreshEnabled(b);
        }
        internal static void activationChanged(GameObject go, bool active)
        {
            foreach (Transform t in go.transform.hierarchy().ToList())
            {
                foreach (Component c in t.gameObject.components.ToList())
                {
                    if (c is not Behaviour b || !c.alive) continue;
                    if (active && t.gameObject.activeInHierarchy)
                    {
                        if (!awoken.Contains(b)) { if (deferAwake > 0) deferred.Add(b); else awake(b); }
                        else refreshEnabled(b);
                    }
                    else if (!active && awoken.Contains(b)) { refreshEnabled(b); stopAll(b as MonoBehaviour); }
                }
            }
        }

        static bool runnable(Behaviour b) => b.alive && awoken.Contains(b) && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>
        /// Each call runs one frame in this order: Start for newly runnable scripts, input, Update,
        /// waiting coroutines, Animator, LateUpdate, rendering, OnGUI, end-of-frame coroutines,
        /// then due destruction. FixedUpdate is never called, unlike Unity, which runs it at the
        /// fixed timestep.
        /// </summary>
        internal static void step()
        {
            SceneManager.processOperations();
            foreach (Component c in components.ToList())
            {
                if (c is MonoBehaviour b && runnable(b) && !started.Contains(b))
                {
                    started.Add(b);
                    object r = call(b, "Start");
                    if (r is IEnumerator e) startCoroutine(b, e);
                }
            }
            Input.beginFrame();
            callAll("Update");
            resume(y => y == null || y is int || y is WaitForSeconds || y is Routine || y is AsyncOperation);
            Animator.updateAll();
            callAll("LateUpdate");
            Host.renderPass();
            Host.guiPass();
            resume(y => y is WaitForEndOfFrame);
            // Queued destruction runs last, after rendering and OnGUI, whereas Unity destroys
            // objects after the Update loop but before rendering.
            flushDestroy();
        }

        static void callAll(string name)
        {
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour b && started.Contains(b) && runnable(b) && findMethod(b.GetType(), name) != null) call(b, name);
        }
        /// <summary>
        /// OnGUI runs once a frame here, with each script given a fresh full-screen layout area.
        /// Unity calls it several times a frame, once for each GUI event such as layout, repaint
        /// and input.
        /// </summary>
        internal static void callGui()
        {
            foreach (Component c in components.ToList())
                if (c is MonoBehaviour b && started.Contains(b) && runnable(b) && findMethod(b.GetType(), "OnGUI") != null) { GUILayout.beginArea(new Rect(0, 0, Screen.width, Screen.height)); call(b, "OnGUI"); }
        }

        // coroutines ------------------------------------------------------------------
        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator root;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object waiting;
            public float waitUntil;
            public bool done;
            public Coroutine handle;
        }

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator e)
        {
            if (e == null) return null;
            var r = new Routine { owner = owner, root = e };
            r.stack.Push(e);
            r.handle = new Coroutine(r);
            routines.Add(r);
            advance(r);
            return r.handle;
        }

        static bool isWaiting(Routine r)
        {
            switch (r.waiting)
            {
                case WaitForSeconds _: return Time.time < r.waitUntil;
                case Routine inner: return !inner.done;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        static void resume(Func<object, bool> kind)
        {
            foreach (Routine r in routines.ToList())
            {
                if (r.done || !kind(r.waiting) || isWaiting(r)) continue;
                advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        static void advance(Routine r)
        {
            while (!r.done)
            {
                if (r.owner != null && !r.owner.alive) { r.done = true; return; }
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; r.stack.Clear(); r.done = true; return; }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) { r.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                if (y is Coroutine co) y = co.routine;
                r.waiting = y;
                if (y is WaitForSeconds ws) r.waitUntil = Time.time + ws.seconds;
                return;
            }
        }

        internal static void stopCoroutine(MonoBehaviour owner, Coroutine handle)
        {
            foreach (Routine r in routines) if (r.owner == owner && r.handle == handle) r.done = true;
        }
        internal static void stopAll(MonoBehaviour owner)
        {
            if (owner == null) return;
            foreach (Routine r in routines) if (ReferenceEquals(r.owner, owner)) r.done = true;
        }
        internal static IEnumerator invokeLater(MonoBehaviour owner, string name, float delay)
        {
            yield return new WaitForSeconds(delay);
            call(owner, name);
        }

        // destruction -----------------------------------------------------------------
        internal static void queueDestroy(Object obj, float t)
        {
            if (obj.destroyQueued) return;
            obj.destroyQueued = true;
            destroyQueue.Add((obj, Time.time + t));
        }
        static void flushDestroy()
        {
            foreach (var d in destroyQueue.ToList())
            {
                if (d.time > Time.time) continue;
                destroyQueue.Remove(d);
                destroyNow(d.obj);
            }
        }
        internal static void destroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) destroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) destroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else go.sceneRef.data?.roots.Remove(go);
                gameObjects.Remove(go);
            }
            else if (obj is Transform t) destroyNow(t.gameObject);
            else if (obj is Component c) { destroyComponent(c); c.gameObject.components.Remove(c); }
            else obj.destroyed = true;
        }
        static void destroyComponent(Component c)
        {
            if (c is Behaviour b && awoken.Contains(b))
            {
                if (enabledCalled.Remove(b)) call(b, "OnDisable");
                stopAll(b as MonoBehaviour);
                call(b, "OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
            if (c is Behaviour bb) { awoken.Remove(bb); started.Remove(bb); }
        }

        // finding ---------------------------------------------------------------------
        internal static IEnumerable<Object> findObjects(Type type, bool includeInactive)
        {
            if (typeof(GameObject).IsAssignableFrom(type))
                return gameObjects.Where(g => g.alive && g.sceneRef.isLoaded && (includeInactive || g.activeInHierarchy)).ToList();
            return components.Where(c => type.IsInstanceOfType(c) && c.alive && c.gameObject.sceneRef.isLoaded && (includeInactive || c.gameObject.activeInHierarchy)).Cast<Object>().ToList();
        }
        internal static GameObject findGameObject(string path)
        {
            bool rooted = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject g in liveGameObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                Transform t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
                if (ok && (!rooted || t.parent == null)) return g;
            }
            return null;
        }

        // serialisation: as a scene object is deserialised, its serialised fields of plain types are never null -----------
        internal static void initSerialized(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in fields(target.GetType()))
            {
                if (f.IsStatic || f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null || f.GetValue(target) != null) continue;
                if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                Type t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                    && t.GetCustomAttribute<SerializableAttribute>() != null && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object value = Activator.CreateInstance(t);
                    f.SetValue(target, value);
                    initSerialized(value, depth + 1);
                }
            }
        }

        // instantiation -----------------------------------------------------------------
        internal static Object instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return cloneAsset(original);
            var map = new Dictionary<Object, Object>();
            deferAwake++;
            GameObject copy;
            try
            {
                copy = cloneTree(source, map);
                if (parent != null) copy.transform.SetParent(parent, worldPositionStays);
                if (parent == null || !worldPositionStays)
                {
                    copy.transform.localPosition = source.transform.localPosition;
                    copy.transform.localRotation = source.transform.localRotation;
                    copy.transform.localScale = source.transform.localScale;
                }
                foreach (var pair in map) if (pair.Value is Component c && !(c is Transform)) remap(c, map);
            }
            finally { deferAwake--; }
            if (deferAwake == 0) flushDeferred();
            return original is GameObject ? copy : map[original];
        }
        static GameObject cloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name + (map.Count == 0 ? "(Clone)" : "")) { tag = src.tag, layer = src.layer };
            map[src] = go;
            map[src.transform] = go.transform;
            if (!src.activeSelf) go.SetActive(false);
            foreach (Component c in src.components.Skip(1).Where(c => c.alive))
            {
                Component nc = go.AddComponentInternal(c.GetType());
                copyFields(c, nc);
                map[c] = nc;
                componentAdded(nc);
            }
            foreach (Transform child in src.transform.children.ToList())
            {
                GameObject cc = cloneTree(child.gameObject, map);
                cc.transform.SetParent(go.transform, false);
                cc.transform.localPosition = child.localPosition;
                cc.transform.localRotation = child.localRotation;
                cc.transform.localScale = child.localScale;
            }
            return go;
        }
        static IEnumerable<FieldInfo> fields(Type t)
        {
            for (; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }
        /// <summary>
        /// Every instance field is copied by reference, private and non-serialised fields included,
        /// so a clone shares its lists, arrays and plain objects with its source. Unity's
        /// Instantiate copies only serialised data and gives the clone its own copies of it.
        /// </summary>
        static void copyFields(object from, object to)
        {
            foreach (FieldInfo f in fields(from.GetType()))
            {
                if (f.IsInitOnly && f.DeclaringType.Assembly == typeof(Engine).Assembly) continue;
                f.SetValue(to, f.GetValue(from));
            }
        }
        static void remap(object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in fields(target.GetType()))
            {
                object v = f.GetValue(target);
                if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(target, n);
                else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                {
                    Array copy = (Array)arr.Clone();
                    for (int i = 0; i < copy.Length; i++) if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) copy.SetValue(ne, i);
                    f.SetValue(target, copy);
                }
                else if (v is IList list && v.GetType().IsGenericType && typeof(Object).IsAssignableFrom(v.GetType().GetGenericArguments()[0]))
                {
                    IList copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out Object ne) ? ne : e);
                    f.SetValue(target, copy);
                }
            }
        }
        static Object cloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, f.GetValue(original));
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }
}
