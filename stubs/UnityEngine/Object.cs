// Plain stand-in of Unity (UnityEngine): the object model (Object, GameObject, Component, Behaviour, MonoBehaviour).
// Written from the game's callers; it keeps objects, hierarchy and components and runs their lifecycle through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int nextId = 1;
        readonly int id = nextId++;
        string _name = string.Empty;
        internal bool destroyed;
        internal bool destroyQueued;

        public virtual string name { get => _name; set => _name = value ?? string.Empty; }
        /// <summary>
        /// Always None in this stub and cannot be set, while in Unity hideFlags is writable.
        /// </summary>
        public HideFlags hideFlags { get; }
        internal virtual bool alive => !destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || !a.alive, bn = ReferenceEquals(b, null) || !b.alive;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !alive;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj, float t = 0f) { if (obj != null) Engine.queueDestroy(obj, t); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, while Unity refuses to destroy an asset unless it
        /// is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { if (obj != null) Engine.destroyNow(obj); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null && go.transform.parent != null) Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
            else if (go != null) go.moveToScene(SceneManager.dontDestroyScene());
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.instantiate(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = (T)Engine.instantiate(original, parent, false);
            Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original) => Engine.instantiate(original, null, false);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.findObjects(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => Engine.findObjects(type, false).ToArray();
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene sceneRef;
        bool _activeSelf = true;
        /// <summary>
        /// Any string is accepted, and CompareTag and FindGameObjectsWithTag just compare text,
        /// whereas Unity rejects a tag that is not defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneRef = SceneManager.creationScene();
            sceneRef.data?.roots.Add(this);
            Engine.register(this);
            AddComponentInternal(typeof(Transform));
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform => (Transform)components[0];
        public Scene scene => transform.root.gameObject.sceneRef;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) Engine.activationChanged(this, activeInHierarchy);
        }
        public bool CompareTag(string t) => tag == t;

        internal void moveToScene(Scene target)
        {
            sceneRef.data?.roots.Remove(this);
            sceneRef = target;
            target.data?.roots.Add(this);
        }

        internal Component AddComponentInternal(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.attach(this);
            if (c is MonoBehaviour) Engine.initSerialized(c);
            components.Add(c);
            Engine.register(c);
            return c;
        }
        /// <summary>
        /// RequireComponent is honoured but DisallowMultipleComponent is not, so a second copy of
        /// such a component is added where Unity refuses it.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
                foreach (Type rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            Component c = AddComponentInternal(type);
            Engine.componentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => c.alive && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c.alive && c is T);
        public T[] GetComponents<T>() => components.Where(c => c.alive).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => transform.GetComponentInParent<T>(includeInactive);
        /// <summary>
        /// The options argument is not passed on, unlike Unity, which logs an error under
        /// RequireReceiver when no method receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => Engine.sendMessage(this, methodName, value);

        public static GameObject Find(string name) => Engine.findGameObject(name);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.liveGameObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        GameObject _go;
        internal void attach(GameObject go) { _go = go; }
        internal override bool alive => !destroyed && _go != null && !_go.destroyed;
        public GameObject gameObject => _go;
        public Transform transform => _go?.transform;
        public override string name { get => _go?.name ?? string.Empty; set { if (_go != null) _go.name = value; } }
        public bool CompareTag(string t) => _go.CompareTag(t);
        public T GetComponent<T>() => _go.GetComponent<T>();
        public Component GetComponent(Type type) => _go.GetComponent(type);
        public T[] GetComponents<T>() => _go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => transform.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Engine.enabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.startCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.stopCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.stopAll(this);
        public void Invoke(string methodName, float time) => StartCoroutine(Engine.invokeLater(this, methodName, time));
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t)
        {
            var so = (ScriptableObject)Activator.CreateInstance(t, true);
            Engine.sendMessage(so, "Awake", null);
            Engine.sendMessage(so, "OnEnable", null);
            return so;
        }
    }
}
