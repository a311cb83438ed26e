/*
 * Inspector-chosen prop and state pair: launch finds the prop by partial name on first use, caches
 * it and queues the chosen state.
 */
using UnityEngine;
using Prop_picker;

[System.Serializable]
public class PropStatePicker {

    [PropNamePicker( filterInByName = PropBase._prefix_prop, removeFromName = PropBase._prefix_prop)]
    public string propName;
    protected PropBase _prop;

    [PropStateNamePicker( filterInByName = PropBase._prefix_state, removeFromName = PropBase._prefix_state, propVarName = "propName")]
    public string stateName;

    public PropStatePicker( ) { }

    public void launch( ) {
        // While no prop has been found, the lookup is retried on each launch.
        if( _prop == null)
            _prop = PropBase.getPropByName( propName);
        if( _prop != null) {
            // Queuing defers the change to a later frame, and the state name is checked by
            // PropBase.
            _prop.queueState( stateName);
        } else
            Debug.LogErrorFormat( "Can't find State \"{0}\" or PropBase \"{1}\"", stateName, propName);
    }
}
