/*
 * Serializable reference to a prop and one of its states, both chosen in the inspector. setup
 * resolves the prop by partial name, and launch queues the chosen state.
 */
using UnityEngine;
using System;
using Prop_picker;

[System.Serializable]
public class PropInfo {

    [HideInInspector]
    public PropBase propRef;


    [PropNamePicker( filterInByName = PropBase._prefix_prop, removeFromName = PropBase._prefix_prop)]
    public string propName = string.Empty;


    [PropStateNamePicker( filterInByName = PropBase._prefix_state, removeFromName = PropBase._prefix_state, propVarName = "propName")]
    public string propState = string.Empty;


    public PropInfo() { }

    public void setup() {
        propRef = PropBase.getPropByName( propName);
        if (propRef == null)
            Debug.LogError( "PropInfo :: setup(), no prop for " + propName);
    }

    /// <summary>
    /// Relies on setup having found the prop first; the state is queued, so it starts on a later
    /// frame rather than immediately.
    /// </summary>
    public void launch() {
        propRef.queueState( propState);
    }
}
