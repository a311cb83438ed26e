/*
 * Keeps a list of PropBase targets for subclasses to extend. Adding or removing fires a hook only
 * when the list actually changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PropModuleTarget : PropModule {
     public List<PropBase> targets;

    public PropModuleTarget() {
    }
    public override string getSummary() {
        return "(do not use) class intermediaire dont on derive pour avoir une liste de target <PropBase>";
    }
    public void addTarget(PropBase prop) {
        // IndexOf guards against duplicates, so adding the same target twice fires onTargetAdded
        // only once.
        if(targets.IndexOf(prop) < 0) {
            targets.Add(prop);
            onTargetAdded(prop);
        }
    }

    public void removeTarget(PropBase prop) {
        if(targets.IndexOf(prop) >= 0) {
            targets.Remove(prop);
            onTargetRemoved(prop);
        }
    }

    protected virtual void onTargetRemoved(PropBase oldTarget) { }
    protected virtual void onTargetAdded(PropBase newTarget) { }
}
