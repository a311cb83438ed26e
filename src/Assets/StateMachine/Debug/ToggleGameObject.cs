/*
 * Toggles a GameObject's active state and logs a warning each time the selected debug key (only P)
 * is released.
 */
using UnityEngine;

public class ToggleGameObject : MonoBehaviour
{
    public enum DebugKey
    {
        P
    }

    public GameObject obj;
    public DebugKey debugkey;

    private void Update()
    {
        // Does nothing until a target object is assigned.
        if (obj == null) return;

        if (Input.GetKeyUp(getKey()))
        {
            Debug.LogWarning("<color=red> debug pressed</color> for input " + obj.name, gameObject);
            // Flips the object's own active flag, regardless of its parents' state.
            obj.SetActive(!obj.activeSelf);
        }
    }

    KeyCode getKey()
    {
        switch (debugkey)
		{
			case DebugKey.P: return KeyCode.P;
		}

        return KeyCode.None;
    }
}
