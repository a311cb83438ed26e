/*
 * Base for modules that queue a state on a target prop when a condition holds. Subclasses supply
 * conditionValid. launch resolves the target once and queues stateName if the condition is true.
 * check reports true only while the condition is false.
 */
using UnityEngine;

public abstract class PropChangeStateByCondition : PropModule
{
    [PropNamePicker()] public string propName = string.Empty;
    [PropStateNamePicker(propVarName = "propName")] public string stateName = string.Empty;

    protected PropBase propTarget;

    protected PropChangeStateByCondition() {    }
    protected abstract bool conditionValid();
    protected override void launch()
    {
        base.launch();

        if (propTarget == null)
        {
            // An empty propName falls back to the parent prop. The result is cached, so later
            // launches skip the lookup.
            propTarget = (propName.Length > 0) ? PropBase.getPropByName(propName) : propParent;
            if (propTarget == null) Debug.LogWarning(GetType() + " | no propTarget for state <b>" + name + "</b> on PropBase : " + propName + " (current scene might not have a 'level-next' prop setup)", gameObject);
        }
        if (propTarget == null) { Debug.LogError("no prop target found ??"); return; }

        if (conditionValid()) propTarget.queueState(stateName, true, 0);
    }
    protected override bool check()    { return !conditionValid(); }
}
