// Plain stand-in of Unity: the host part's own few calls (register scenes, start, step frames, touches, keys, clicks).
// Not a Unity type; nothing under src/ uses it. The first registered scene is build index 0, the one the player starts on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static Vector2? click;

        // a scene may sit in a folder of the project (Assets/Scenes/<folder>/<name>.unity), as the game's levels do
        public static void registerScene(string name, Action build, string folder = null)
        {
            if (folder != null) SceneUtility.folders[name] = folder;
            int i = SceneManager.buildSettings.FindIndex(b => b.name == name);
            if (i >= 0) SceneManager.buildSettings[i] = (name, build);
            else SceneManager.buildSettings.Add((name, build));
        }
        public static void registerResource(string path, Func<Object> make) => Resources.registered[path] = make;

        public static void start()
        {
            Application.isPlaying = true;
            runInitializers(RuntimeInitializeLoadType.BeforeSceneLoad);
            SceneManager.load(0, LoadSceneMode.Single);
            runInitializers(RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void runInitializers(RuntimeInitializeLoadType when)
        {
            foreach (Assembly a in gameAssemblies())
                foreach (Type t in a.GetTypes())
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is RuntimeInitializeOnLoadMethodAttribute at && at.loadType == when)
                            m.Invoke(null, null);
        }
        static IEnumerable<Assembly> gameAssemblies()
        {
            var seen = new Dictionary<string, Assembly>();
            var todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (todo.Count > 0)
            {
                Assembly a = todo.Dequeue();
                string n = a.GetName().Name;
                if (seen.ContainsKey(n) || n.StartsWith("System") || n.StartsWith("Microsoft") || n.StartsWith("xunit") || n == "netstandard" || n == "mscorlib") continue;
                seen[n] = a;
                foreach (AssemblyName r in a.GetReferencedAssemblies())
                    if (!seen.ContainsKey(r.Name)) { try { todo.Enqueue(Assembly.Load(r)); } catch (Exception) { } }
            }
            return seen.Values;
        }

        public static void step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                Time.advance();
                Engine.step();
            }
        }
        public static void stepUntil(Func<bool> done, int maxFrames = 600)
        {
            for (int i = 0; i < maxFrames && !done(); i++) step();
        }

        public static void touchBegin(int fingerId, Vector2 screen) => setTouch(fingerId, screen, TouchPhase.Began);
        public static void touchMove(int fingerId, Vector2 screen) => setTouch(fingerId, screen, TouchPhase.Moved);
        public static void touchEnd(int fingerId) => setTouch(fingerId, null, TouchPhase.Ended);
        static void setTouch(int fingerId, Vector2? screen, TouchPhase phase)
        {
            int i = Input.nextTouches.FindIndex(t => t.fingerId == fingerId);
            Touch t = i >= 0 ? Input.nextTouches[i] : new Touch { fingerId = fingerId, tapCount = 1 };
            Vector2 pos = screen ?? t.position;
            t.deltaPosition = i >= 0 ? pos - t.position : Vector2.zero;
            t.position = pos; t.rawPosition = pos; t.phase = phase; t.deltaTime = Time.unscaledDeltaTime;
            if (i >= 0) Input.nextTouches[i] = t; else Input.nextTouches.Add(t);
        }
        public static void mouse(Vector2 screen, bool button0) { Input.nextMouse = screen; Input.nextButtons[0] = button0; }
        public static void scroll(float delta) => Input.nextScroll = new Vector2(0f, delta);
        public static void key(KeyCode key, bool down) { if (down) Input.nextKeys.Add(key); else Input.nextKeys.Remove(key); }
        public static void clickGui(Vector2 guiPoint) => click = guiPoint;
        // the application losing or gaining focus, as the device tells it
        public static void focus(bool hasFocus)
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                Engine.call(b, "OnApplicationFocus", hasFocus);
                Engine.call(b, "OnApplicationPause", !hasFocus);
            }
        }

        // the texts the IMGUI drew and the vertices GL was given in the last frame
        public static IReadOnlyList<string> guiTexts => GUI.drawn;
        public static IReadOnlyList<Vector3> glVertices => GL.vertices;

        internal static void renderPass()
        {
            GL.vertices.Clear();
            foreach (Camera c in Camera.allCameras) c.Render();
        }
        internal static void guiPass()
        {
            GUI.drawn.Clear();
            Engine.callGui();
            click = null;
        }
    }
}
