/*
 * Moves a prop to the next state in its state list. setup resolves the target once by name, and
 * launch queues the next state on it.
 */
using UnityEngine;

public class PropChangeStateNext : PropModule 
{
    [PropNamePicker()]public string propName = string.Empty;
    protected PropBase _targetProp;

    public PropChangeStateNext() { }
    public override string getSummary() { return "permet de passer a la state suivante dans la liste des states"; }
    public override void setup()
    {
        base.setup();

        // An empty name is replaced by the parent's name. This writes back into propName, so the
        // default targets the owning prop.
        if (propName.Length <= 0) propName = propParent.name;
        _targetProp = PropBase.getPropByName(propName);
        if (_targetProp == null) Debug.LogWarning("no prop target for StateNext : " + name, gameObject);
    }
    protected override void launch()
    {
        base.launch();
        
        // If setup found no target, launch does nothing.
        if (_targetProp == null) return;

        _targetProp.queueNextState();
    }
}
