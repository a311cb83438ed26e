/*
 * At launch flips, enables or disables one Behaviour component, as targetState says. A missing
 * target logs an error and changes nothing.
 */
using UnityEngine;

public class PropToggleComponentEnabled : PropModule
{
    [ComponentPicker()]
    public Behaviour target;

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
                // Reads the current flag, so repeated launches alternate the state.
                target.enabled =!target.enabled;
                break;
            case state.Enable:
                target.enabled = true;
                break;
            case state.Disable:
                target.enabled = false;
                break;
            // Reached only by an enum value outside the three declared states.
            default:
                Debug.LogError("WTF");
                break;
        }
    }

}
