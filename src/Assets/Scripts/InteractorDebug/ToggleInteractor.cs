/*
 * Logs a warning naming the assigned interactor each time the selected debug key is released; the
 * enum only offers Q.
 */
using UnityEngine;

public class ToggleInteractor : MonoBehaviour
{
    public enum DebugKey
    {
        Q
    }

    public InteractorBase input;
    public DebugKey debugkey;

    private void Update()
    {
        if (input == null) return;

        if (Input.GetKeyUp(getKey()))
        {
            Debug.LogWarning("<color=red> debug pressed</color> for input " + input.name, gameObject);
        }
    }

    KeyCode getKey()
    {
        switch (debugkey)
        {
            case DebugKey.Q: return KeyCode.Q;
        }

        // Fallback for enum values not covered by the switch.
        return KeyCode.None;
    }
}
