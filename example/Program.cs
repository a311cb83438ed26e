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
        // the local stand-in of the data server; the setting points the game's data tracking at it
        using DataServer dataServer = new DataServer();
        System.Environment.SetEnvironmentVariable("HOMO_DATA_SERVER", dataServer.address);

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

            // open, the door waits for a touch on its handle, a button on the input layer
            GameObject open = child(door, "state-open");
            GameObject handle = child(open, "handle");
            handle.layer = LayerMask.NameToLayer("input");
            handle.transform.position = new Vector3(1f, -2f, 0f);
            handle.AddComponent<BoxCollider2D>();
            open.AddComponent<PropInteractor>().interactor = handle.AddComponent<InteractorButton>();
            open.AddComponent<PropChangeStateNext>();

            GameObject shut = child(door, "state-shut");
            shut.AddComponent<PropWait>().waitingTime = 1f;
        });
        // the common scenes that SceneCommonAdder loads on top of any opening scene
        Host.registerScene("ui", () => new GameObject("[ui]"));
        Host.registerScene("common", () => new GameObject("[common]"));
        Host.registerScene("debug", () => new GameObject("[debug]"));

        Host.start();
        Debug.Log("example | started on scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // the player loop; the example prints what changes, and presses space once the door is ajar
        PropBase door = null;
        string last = null;
        bool setUp = false;
        for (int frame = 0; frame < 120; frame++)
        {
            Host.step();
            door = door ?? PropBase.getPropByName("door");
            string state = door?.getCurrentState()?.name;
            if (door != null && door.isLive() && !setUp)
            {
                setUp = true;
                Debug.Log("example | frame " + Time.frameCount + " | scenes : " + string.Join(", ", SceneFetcher.getHomoScenesNames())
                    + " | live engine objects : " + EngineManager.get().list.Count);
            }
            if (state != last && state != null)
            {
                Debug.Log("example | frame " + Time.frameCount + " | " + door.name + " is at " + state);
            }
            last = state ?? last;
            if (state == "state-ajar" && !Input.GetKey(KeyCode.Space))
            {
                Debug.Log("example | frame " + Time.frameCount + " | pressing space");
                Host.key(KeyCode.Space, true);
            }
            if (state == "state-open" && Input.GetKey(KeyCode.Space))
            {
                Host.key(KeyCode.Space, false);
                Vector2 screen = Camera.main.WorldToScreenPoint(new Vector3(1.2f, -1.9f, 0f));
                Debug.Log("example | frame " + Time.frameCount + " | touching the screen at " + screen + " (the handle)");
                Host.touchBegin(0, screen);
            }
            if (state == "state-shut" && Input.touchCount > 0) Host.touchEnd(0);
        }
        Debug.Log("example | frame " + Time.frameCount + " | " + door.name + " ended at " + last + " (previous state " + door.getPreviousState()?.name + ")");
        Debug.Log("example | build " + BuildVersionTools.getVersion() + " | data server pinged " + dataServer.pings + " time(s), received " + dataServer.received.Length + " level(s)");
    }
}
