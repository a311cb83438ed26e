// The start: the host's part and no more. It registers the scenes that the engine would load from its build settings
// (scenes are engine assets, so they are built here in code), starts the player loop, feeds a key, and prints what the game logs.
using UnityEngine;

static class Program
{
    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    static void Main()
    {
        // the opening scene: a camera and a small level, a door prop whose states run modules
        Host.registerScene("mainMenu", () =>
        {
            GameObject cam = new GameObject("[camera]") { tag = "MainCamera" };
            cam.AddComponent<Camera>();

            GameObject level = new GameObject("(level)");
            GameObject door = child(level, "prop-door");
            door.AddComponent<PropBase>();

            GameObject closed = child(door, "state-default");
            closed.AddComponent<PropWait>().waitingTime = 0.5f;
            PropChangeState change = closed.AddComponent<PropChangeState>();
            change.propName = "door";
            change.stateName = "ajar";

            GameObject ajar = child(door, "state-ajar");
            ajar.AddComponent<PropKeyToState>().stateName = "open";

            GameObject open = child(door, "state-open");
            open.AddComponent<PropWait>().waitingTime = 1f;
        });
        // the common scenes that SceneCommonAdder loads on top of any opening scene
        Host.registerScene("ui", () => new GameObject("[ui]"));
        Host.registerScene("common", () => new GameObject("[common]"));
        Host.registerScene("debug", () => new GameObject("[debug]"));

        Host.start();
        PropBase door = null;
        Host.stepUntil(() => (door = PropBase.getPropByName("door")) != null && door.isAtState("ajar"), 300);
        Debug.Log("example | frame " + Time.frameCount + " | loaded scenes : " + string.Join(", ", SceneFetcher.getHomoScenesNames()));
        Debug.Log("example | door is at state " + door.getCurrentState()?.name + ", pressing space");

        Host.key(KeyCode.Space, true);
        Host.step(2);
        Host.key(KeyCode.Space, false);
        Host.stepUntil(() => door.isAtState("open"), 60);
        Debug.Log("example | frame " + Time.frameCount + " | door is at state " + door.getCurrentState()?.name);
    }
}
