using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game booted once on the stand-in, as the host boots it; each test loads its own level scene through SceneFetcher,
// the way the game loads scenes, and runs it frame by frame.
static class Game
{
    static bool booted;
    static int count;
    static string current;
    public static readonly List<string> logs = new List<string>();

    public static void boot()
    {
        if (booted) return;
        booted = true;
        Debug.output = (type, msg) => logs.Add(type + ": " + msg);
        Host.registerScene("mainMenu", () =>
        {
            new GameObject("[camera]") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("trash") { tag = "DestroyAtStart" };
        });
        Host.registerScene("ui", () => new GameObject("[ui]"));
        Host.registerScene("common", () => new GameObject("[common]"));
        Host.registerScene("debug", () => new GameObject("[debug]"));
        Host.start();
        Host.stepUntil(() => logs.Exists(l => l.Contains("loading process/setup done")), 300);
    }

    // a new level scene holding a "(level)" root, loaded additively; the previous test's level is removed first
    public static GameObject load(Action<GameObject> build)
    {
        boot();
        if (current != null)
        {
            SceneFetcher.get().removeScenes(new[] { current });
            Host.step(5);
        }
        current = "test-level-" + (++count);
        GameObject level = null;
        Host.registerScene(current, () =>
        {
            level = new GameObject("(level)");
            build(level);
        });
        logs.Clear();
        SceneFetcher.get().loadScenes(new[] { current });
        Host.stepUntil(() => logs.Exists(l => l.Contains("loading process/setup done")), 300);
        Host.step(1); // the default states, queued at the end of the setup, start the next frame
        return level;
    }

    // scenes loaded beside the current ones, as the game loads them, until their setup is done
    public static void loadScenes(params string[] names)
    {
        logs.Clear();
        SceneFetcher.get().loadScenes(names);
        until(() => logs.Exists(l => l.Contains("loading process/setup done")));
    }

    public static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    public static PropBase prop(GameObject parent, string name)
    {
        return child(parent, name).AddComponent<PropBase>();
    }

    public static GameObject state(PropBase prop, string name)
    {
        return child(prop.gameObject, name);
    }

    public static void frames(int n) => Host.step(n);

    public static void until(Func<bool> done, int max = 300)
    {
        Host.stepUntil(done, max);
        Assert.True(done(), "condition not met after " + max + " frames");
    }

    public static string stateOf(PropBase prop) => prop.getCurrentState()?.name;

    // finger 0 at a world point, as the screen sees it through the main camera; then frames run
    public static Vector2 screen(Vector2 world) => Camera.main.WorldToScreenPoint(world);
    public static void press(Vector2 world, int n = 1) { Host.touchBegin(0, screen(world)); Host.step(n); }
    public static void move(Vector2 world, int n = 1) { Host.touchMove(0, screen(world)); Host.step(n); }
    public static void release(int n = 1) { Host.touchEnd(0); Host.step(n); }
}
