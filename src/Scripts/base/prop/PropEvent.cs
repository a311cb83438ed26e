/*
 * Base for events placed under a prop: PropBase calls setup once during its setup and switches
 * activation on or off at each state change.
 */
using UnityEngine;
using Dorbelio.ListenerSystem;

public class PropEvent : EngineObject {
    public string eventName = string.Empty;
    protected float range;

    protected bool _isActive;

    public PropEvent() { }

    /// <summary>
    /// An empty event name is reported as an error, but setup carries on.
    /// </summary>
    public virtual void setup( ) {
        if( eventName.Length <= 0)
            Debug.LogError( "PropEvent has no event name ??");
    }

    public void setActivation( bool activ) {
        _isActive = activ;
    }

    /// <summary>
    /// Updates run only while the owning prop's current state has activated its events.
    /// </summary>
    protected override bool canUpdate() {
        if( !base.canUpdate()) return false;
        if( !_isActive) return false;

        return true;
    }

    protected virtual void onEvent() {}

    public virtual bool isDone() {
        return true;
    }

    public override string toString() {
        info = base.toString();
        info += "\n name = " + eventName;
        info += "\n active ? " + _isActive;
        if( !_isActive)
            info += " WAITING FOR ACTIVATION";
        return info;
    }
}
