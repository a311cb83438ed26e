/*
 * At launch flips, activates or deactivates a GameObject, as targetState says. A missing target
 * logs an error and changes nothing.
 */
using UnityEngine;

public class PropToggleGameobjectEnabled : PropModule
{
    public GameObject target;
    public bool removeInEditor;
    public state targetState;

    public enum state
        { 
        Toggle, Enable, Disable
    }

    public override string getSummary()
    {
        return "Toggle the activation of the target component";
    }

    protected override void launch()
    {
        base.launch();
        if (target == null)
        {
            Debug.LogError("give a target", gameObject);
            return;
        }
        switch (targetState)
        {
            case state.Toggle:
                // activeSelf is the object's own flag, so a child under an inactive parent still
                // toggles its own flag.
                target.SetActive(!target.activeSelf);
                break;
            case state.Enable:
                target.SetActive(true);
                break;
            case state.Disable:
                target.SetActive(false);
                break;
            // Reached only by an enum value outside the three declared states.
            default:
                Debug.LogError("WTF");
                break;
        }
    }

}
