/*
 * Queues a state change on a prop found by name, or on the nearest PropBase up the hierarchy when
 * no name is set. The target is resolved in engineOnNewData and used later in solveNext. A context
 * menu entry logs the other PropChangeState components in the scene that share this module's prop
 * name.
 */
using UnityEngine;

public class PropChangeState : PropModule
{
    [PropNamePicker]
    public string propName = string.Empty;

    [PropStateNamePicker(propVarName = "propName")]
    public string stateName = string.Empty;

    protected PropBase propTarget;
    protected Coroutine coProcess;

    public override string getSummary()
    {
        return ("change la state d un prop");
    }

    protected override void engineOnNewData()
    {
        base.engineOnNewData();

        // An empty propName means the module acts on its own enclosing prop rather than a named
        // one.
        if (propName.Length > 0)
            propTarget = PropBase.getPropByName(propName);
        else
            propTarget = transform.GetComponentInParent<PropBase>();

        if (propTarget == null)
        {
            Debug.LogWarning(this.GetType() + " on state <b>" + this.name + "</b> | propTarget of name <b>" + propName + " could not be found</b> on new data",this.gameObject);
            return;
        }
    }
    
    protected override void solveNext()
    {
        if (propTarget != null)
            propTarget.queueState(stateName, true);

        // base.solveNext runs only when the target is a different prop than propParent; a null
        // target also counts as different unless propParent is null too.
        if (this.propTarget != this.propParent)
            base.solveNext(); // call super m8 (change sub state relative to originating object)
    }

    [ContextMenu("displayAllChangeStateOfCurrentProp")]
    protected void displayAllChangeStateOfCurrentProp()
    {
        PropChangeState[] allOtherState = FindObjectsOfType<PropChangeState>();

        for (int j = 0; j < allOtherState.Length; j++)
        {
            if (allOtherState[j].propName == this.propName)
            {
                Debug.Log("<color=green>FOUND</color> " + allOtherState[j].propName + " on " + this.name, allOtherState[j].gameObject);
            }
        }
    }
}
