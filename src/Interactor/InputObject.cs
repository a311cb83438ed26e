/*
 * Links an engine range to InputTouchBridge. Once set up, it subscribes to the bridge's touch,
 * over and release actions and tests each finger against its own Collider2Ds. When a touch hits,
 * it takes the finger's capture if the finger is free and calls the virtual hooks. Release clears
 * the capture and touching state. Subclasses react by overriding the five hooks, and unlink
 * removes the subscriptions.
 */
using UnityEngine;

/// <summary>
/// An engine range that listens to the fingers of InputTouchBridge and reacts when they touch its colliders
/// </summary>
public class InputObject : EngineRange
{
    protected InputTouchBridge _input;
    /// <summary>
    /// The empty array lets isHit run safely before build fills it.
    /// </summary>
    protected Collider2D[] _colliders = new Collider2D[0];
    protected bool _interactive = true;
    protected bool _touching;
    protected bool _overringCapacity = true;
    /// <summary>
    /// When set, a touch on a finger already held by another object is ignored.
    /// </summary>
    public bool dontReactToCapturedFinger;

    protected override void build()
    {
        base.build();
        _colliders = GetComponents<Collider2D>();
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        _input = InputTouchBridge.get();
        subscribe(true);
    }

    protected void subscribe(bool flag)
    {
        if (_input == null) return;
        // Removing first makes repeat subscribes harmless, since handlers are never added twice.
        _input.onTouch -= bridgeTouch;
        _input.onOver -= bridgeOver;
        _input.onRelease -= bridgeRelease;
        if (flag)
        {
            _input.onTouch += bridgeTouch;
            _input.onOver += bridgeOver;
            _input.onRelease += bridgeRelease;
        }
    }

    public override void unlink()
    {
        base.unlink();
        subscribe(false);
    }

    protected bool isHit(InputTouchFinger finger, out RaycastHit2D hit)
    {
        for (int i = 0; i < _colliders.Length; i++)
        {
            // Null colliders are skipped, and the first collider hit supplies the hit.
            if (_colliders[i] != null && finger.hasTouched(_colliders[i], out hit)) return true;
        }
        hit = default(RaycastHit2D);
        return false;
    }

    protected void bridgeTouch(InputTouchFinger finger)
    {
        if (!isLive() || !isInteractive()) return;
        // onTouch runs for every touch before the hit test, even one that misses.
        onTouch(finger);
        RaycastHit2D hit;
        if (!isHit(finger, out hit)) return;
        if (dontReactToCapturedFinger && finger.captured != null) return;
        _touching = true;
        // Capture stays with the first object that took the finger, though later hit objects still
        // get onTouchOver.
        if (finger.captured == null) finger.captured = this;
        onTouchOver(finger, hit);
    }

    protected void bridgeOver(InputTouchFinger finger)
    {
        if (!isLive() || !isInteractive() || !_overringCapacity) return;
        RaycastHit2D hit;
        if (isHit(finger, out hit)) onOverring(finger);
    }

    protected void bridgeRelease(InputTouchFinger finger)
    {
        // Release ignores interactivity, so an object made non-interactive during a touch still
        // clears its state.
        if (!isLive()) return;
        if (finger.captured == this) finger.captured = null;
        _touching = false;
        onRelease(finger);
        RaycastHit2D hit;
        if (isHit(finger, out hit)) onReleaseOver(finger, hit);
    }

    // any touch on screen
    protected virtual void onTouch(InputTouchFinger finger) { }
    // a touch that began on one of the colliders
    protected virtual void onTouchOver(InputTouchFinger finger, RaycastHit2D hit) { }
    // a finger moving over the colliders
    protected virtual void onOverring(InputTouchFinger finger) { }
    // any finger released, finger may be null
    protected virtual void onRelease(InputTouchFinger finger) { }
    // a finger released over the colliders
    protected virtual void onReleaseOver(InputTouchFinger finger, RaycastHit2D hit) { }

    // takes the finger as if it had touched the object
    public void assignFinger(InputTouchFinger finger)
    {
        RaycastHit2D hit;
        // The hit stays default when the finger is not over a collider, yet the capture is still
        // taken.
        isHit(finger, out hit);
        _touching = true;
        finger.captured = this;
        onTouchOver(finger, hit);
    }

    public virtual void setInteractive(bool flag)
    {
        _interactive = flag;
    }

    public virtual bool isInteractive()
    {
        return _interactive;
    }

    public bool isTouching()
    {
        return _touching;
    }

    public void setOverringCapacity(bool flag)
    {
        _overringCapacity = flag;
    }
}
