// Plain stand-in of Unity (UnityEngine.SceneManagement): scenes built by code that the host part registers under their names.
// The registration order is the build settings order; loading runs the builder, as deserialising a scene would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public enum UnloadSceneOptions { None, UnloadAllEmbeddedSceneObjects }

    internal sealed class SceneData
    {
        public string name;
        public int buildIndex = -1;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public struct Scene : IEquatable<Scene>
    {
        internal SceneData data;
        internal Scene(SceneData d) { data = d; }
        public string name => data?.name;
        public bool isLoaded => data != null && data.isLoaded;
        public bool IsValid() => data != null;
        public int handle => data == null ? 0 : data.GetHashCode();
        public GameObject[] GetRootGameObjects() => data == null ? new GameObject[0] : data.roots.Where(g => g.alive).ToArray();
        public bool Equals(Scene other) => ReferenceEquals(data, other.data);
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.Equals(b);
        public static bool operator !=(Scene a, Scene b) => !a.Equals(b);
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> buildSettings = new List<(string, Action)>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<(AsyncOperation op, Action run)> pending = new List<(AsyncOperation, Action)>();
        static SceneData active, dontDestroy, building;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => buildSettings.Count;

        internal static Scene creationScene()
        {
            if (building != null) return new Scene(building);
            if (active == null) active = newScene("Untitled", -1, true);
            return new Scene(active);
        }
        internal static Scene dontDestroyScene()
        {
            if (dontDestroy == null) dontDestroy = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            return new Scene(dontDestroy);
        }
        static SceneData newScene(string name, int index, bool add)
        {
            var d = new SceneData { name = name, buildIndex = index, isLoaded = true };
            if (add) loaded.Add(d);
            return d;
        }

        public static Scene GetActiveScene() => creationScene();
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            active = scene.data;
            return true;
        }
        public static Scene GetSceneAt(int index) => new Scene(loaded[index]);
        public static Scene GetSceneByName(string name) => new Scene(loaded.FirstOrDefault(s => s.name == name || s.name == SceneUtility.nameOf(name)));
        public static Scene GetSceneByBuildIndex(int index) => new Scene(loaded.FirstOrDefault(s => s.buildIndex == index));

        static int indexOf(string name)
        {
            string n = SceneUtility.nameOf(name);
            return buildSettings.FindIndex(b => b.name == n);
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(name, mode);
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int index = indexOf(name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation();
            pending.Add((op, () => load(index, mode)));
            return op;
        }
        internal static void load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData d in loaded.ToList()) unload(d);
                active = null;
            }
            SceneData data = newScene(buildSettings[index].name, index, true);
            if (active == null) active = data;
            building = data;
            Engine.deferAwake++;
            try { buildSettings[index].build?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { building = null; Engine.deferAwake--; }
            if (Engine.deferAwake == 0) Engine.flushDeferred();
            sceneLoaded?.Invoke(new Scene(data), mode);
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options = UnloadSceneOptions.None)
        {
            if (!scene.isLoaded || loaded.Count <= 1) { Debug.LogError("Unloading the last loaded scene or an invalid scene is not supported"); return null; }
            var op = new AsyncOperation();
            pending.Add((op, () => unload(scene.data)));
            return op;
        }

        static void unload(SceneData d)
        {
            foreach (GameObject g in d.roots.ToList()) Engine.destroyNow(g);
            d.isLoaded = false;
            loaded.Remove(d);
            if (active == d) active = loaded.FirstOrDefault();
            sceneUnloaded?.Invoke(new Scene(d));
        }

        // the async operations of the previous frames complete at the start of the next frame, one a frame
        internal static void processOperations()
        {
            if (pending.Count == 0) return;
            var (op, run) = pending[0];
            if (!op.allowSceneActivation) { op._progress = 0.9f; return; }
            pending.RemoveAt(0);
            run();
            op.finish();
        }
    }

    public static class SceneUtility
    {
        internal static string nameOf(string pathOrName)
        {
            string n = pathOrName.Substring(pathOrName.LastIndexOf('/') + 1);
            return n.EndsWith(".unity") ? n.Substring(0, n.Length - 6) : n;
        }
        internal static readonly Dictionary<string, string> folders = new Dictionary<string, string>();
        /// <summary>
        /// Unlike Unity, which returns the path a scene has in the build settings, this stub builds
        /// a path from the registered name under Assets/Scenes, adding the folder registered for
        /// that name if there is one.
        /// </summary>
        public static string GetScenePathByBuildIndex(int index) => index >= 0 && index < SceneManager.buildSettings.Count
            ? "Assets/Scenes/" + (folders.TryGetValue(SceneManager.buildSettings[index].name, out string f) ? f + "/" : "") + SceneManager.buildSettings[index].name + ".unity" : string.Empty;
    }
}
