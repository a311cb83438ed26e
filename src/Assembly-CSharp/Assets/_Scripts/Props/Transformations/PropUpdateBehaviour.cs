/*
 * Base for engine objects whose per-frame work runs only while switched on. play sets the private
 * flag and stop clears it. canUpdate lets an update through only when both the base engine check
 * and that flag pass. A passing update runs the base updateEngine first and then the subclass's
 * updateBehaviour, so a subclass only implements that one hook.
 */
using UnityEngine;
public abstract class PropUpdateBehaviour : EngineObject
{
    /// <summary>
    /// Starts false, so nothing updates until play is called.
    /// </summary>
    bool _isActive;
    // ----------------------------------------------------------------------
    protected abstract void updateBehaviour();
    // ----------------------------------------------------------------------
    public virtual void play()
    // ----------------------------------------------------------------------
    {
        this._isActive = true;
    }
    // ----------------------------------------------------------------------
    protected override bool canUpdate()
    // ----------------------------------------------------------------------
    {
        if(base.canUpdate() == false)
        {
            return false;
        }

        return this._isActive;

    }
    // ----------------------------------------------------------------------
    protected override void updateEngine()
    // ----------------------------------------------------------------------
    {
        base.updateEngine();
        this.updateBehaviour();
    }
    // ----------------------------------------------------------------------
    public virtual void stop()
    // ----------------------------------------------------------------------
    {
        this._isActive = false;
    }
}
