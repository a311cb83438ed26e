/*
 * Waits while the Space key is not held. When the module ends, it queues stateName on the named
 * prop, or on its own parent prop when propName is empty.
 */
using UnityEngine;

public class PropKeyToState : PropModule {
    [PropNamePicker]
    public string        propName;
    protected PropBase propTarget;
    [PropStateNamePicker(propVarName = "propName")]
    public string        stateName;

    public PropKeyToState() {
    }

    public override string getSummary() {
        return "quand on appuie sur une key ça lance une state";
    }

    public override void setup() {
        base.setup();
        propTarget = propName.Length > 0 ? PropBase.getPropByName(propName) : propParent;
    }

    protected override bool check() {
        // GetKey is true on every frame the key is held, so the module ends on the first such
        // frame.
        if (UnityEngine.Input.GetKey(KeyCode.Space)) {
            return true;
        }
        return false;
    }
 
    protected override void endProcess() {
        base.endProcess();
        Debug.LogWarning("[DEBUG] PropKeyToState " + propTarget.name + " -> " + stateName);
        propTarget.queueState(stateName);
    }
}
