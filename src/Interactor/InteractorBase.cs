/*
 * Turns pointer input into a progress value through a single captured finger. engineSetupOnce
 * resolves the target, gathers the colliders and finds a locker. A finger is then taken on touch
 * over, or when it passes over if assignFingerOnOver is set, and is held in _finger until
 * onRelease clears it. Each updateEngine call first checks the colliders, then runs update_finger
 * or update_noFinger, then updateSymbol. TouchState and inertieStrenght carry state from frame to
 * frame. Subclasses hook onNewTouchOver, onReleaseMyFinger, update_finger, update_noFinger and
 * updateSymbol to turn that finger into a progress.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InteractorBase : InputObject {
    /// <summary>
    /// OnPress and OnRelease last only one frame, because update_finger and update_noFinger move
    /// them to Pressed and Released on the next update.
    /// </summary>
    public enum StateTouch { Pressed, Released, OnPress, OnRelease };
    public Transform target;
    /// <summary>
    /// L'Interactor capture le doigt au moment ou le doigt passe dessus.
    /// </summary>
    public bool assignFingerOnOver;
    /// <summary>
    /// Set to the nearest PropBase in the parents during engineSetupOnce; getOwner returns it.
    /// </summary>
    protected PropBase _prop;
    /// <summary>
    /// The only finger this interactor follows; it is null while nothing is held, and setupFinger
    /// ignores any other finger while it is set.
    /// </summary>
    protected InputTouchFinger _finger;
    /// <summary>
    /// When true, canUpdate returns false; it is read through getFreeze and written through
    /// setFreeze.
    /// </summary>
    protected bool freeze;
    public bool ignoreLockers = false;
    /// <summary>
    /// Va chercher tous les colliders enfants pour la zone de "TouchOver".
    /// </summary>
    public bool targetChildrenColliders = false;
    /// <summary>
    /// applyInnertie multiplies the inertia by this value on every frame without a finger, so with
    /// 0.5 a strength of 0.2 becomes 0.1 and then 0.05. A value of 0 stops at once and 1 never
    /// decays.
    /// </summary>
    [Range(0, 1)]
    public float inertieValue;
    /// <summary>
    /// A smoothed change in progress per frame, built up by registerInnertie while a finger is held
    /// and used up by applyInnertie after release.
    /// </summary>
    protected float inertieStrenght;
    [ComponentNamePicker(typeof(Transform), true)]
    public string targetName = string.Empty;
    public StateTouch TouchState = StateTouch.Released;
    public bool resetOnStart = true;
    /// <summary>
    /// Positif and Negatif are read by InteractorSlider to refuse progress that moves down or up.
    /// </summary>
    public lockType _lock = lockType.None;
    protected InteractionLocker _locker;
    public enum lockType { None, Positif, Negatif };
        
    protected Vector3 handlePosition = Vector3.down;

    /// <summary>
    /// The target is resolved before fetchColliders runs, because fetchColliders also gathers the
    /// target's colliders. The locker is looked for on this object first and then in its parents.
    /// </summary>
    protected override void engineSetupOnce() {
        base.engineSetupOnce();
        if (!string.IsNullOrEmpty(targetName)) {
            target = PropBase.getPropBaseComponent<Transform>(this, targetName);
        }
        _prop = GetComponentInParent<PropBase>();
        fetchColliders();
        if (resetOnStart) {
            reboot();
        }

        _locker = GetComponent<InteractionLocker>();
        if (_locker == null) {
            _locker = GetComponentInParent<InteractionLocker>();
        }
    }

    public virtual void reboot() {
        range.reset();
    }

    /// <summary>
    /// A null target leaves the colliders gathered before in place.
    /// </summary>
    public virtual void setTarget(Transform newTarget) {
        target = newTarget;
        if (target != null) {
            fetchColliders();
        }

    }
    /// <summary>
    /// Gathers this object's colliders, plus its children's when targetChildrenColliders is set. In
    /// Unity, GetComponentsInChildren also returns this object's own colliders, so those appear
    /// twice in the list; checkColliders treats that the same way. The result is stored in
    /// _colliders.
    /// </summary>
    protected Collider2D[] fetchColliders() {
        List<Collider2D> colliderList = new List<Collider2D>();
        Collider2D[] colliders = gameObject.GetComponents<Collider2D>();
        if (colliders.Length > 0) {
            for (int i = 0; i < colliders.Length; i++) {
                colliderList.Add(colliders[i]);
            }
        }

        if (targetChildrenColliders) {
            colliders = gameObject.GetComponentsInChildren<Collider2D>();
            if (colliders.Length > 0) {
                for (int i = 0; i < colliders.Length; i++) {
                    colliderList.Add(colliders[i]);
                }
            }
        }

        // The target's colliders count only when its object carries the "input" layer, which
        // drawGizmos assigns in edit mode.
        if (target != null && ToolsLayer.hasLayerMask(target.gameObject, "input")) {

            colliders = target.GetComponents<Collider2D>();
            for (int i = 0; i < colliders.Length; i++) {
                colliderList.Add(colliders[i]);
            }
        }
        _colliders = colliderList.ToArray();
        return _colliders;
    }

    public override void debugActivation() {
        base.debugActivation();
        setInteractive(true);
    }

    /// <summary>
    /// Any held finger is released whenever interactivity is set, in either direction.
    /// </summary>
    public override void setInteractive(bool flag) {
        base.setInteractive(flag);
        onRelease(_finger);
    }
    protected override bool canUpdate() {
        if (!base.canUpdate()) {
            return false;
        }
        if (!_interactive) {
            return false;
        }
        if (freeze) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Any active InteractionLocker makes this false unless ignoreLockers is set.
    /// </summary>
    public override bool isInteractive() {
        if (!base.isInteractive()) {
            return false;
        }
        if (!ignoreLockers && InteractionLocker.isSomethingLocking(_locker)) {
            return false;
        }
        return true;
    }

    protected override void updateEngine() {
        base.updateEngine();
        checkColliders();
        if (_finger != null) {
            update_finger();
        } else {
            update_noFinger();
        }
        updateSymbol();
    }

    /// <summary>
    /// If any gathered collider is disabled, the held finger is dropped. An empty collider array
    /// never drops it.
    /// </summary>
    protected void checkColliders() {
        var activeCollider = true;
        for (int i = 0; i < _colliders.Length; i++) {
            if (!_colliders[i].enabled) {
                activeCollider = false;
            }
        }
        if (!activeCollider && _finger != null) {
            releaseMyFinger();
        }
    }

    protected override void onTouchOver(InputTouchFinger finger, RaycastHit2D hit) {
        base.onTouchOver(finger, hit);
        setupFinger(finger);

    }

    protected void setupFinger(InputTouchFinger finger) {
        if (_finger != null) {
            return;
        }
        _finger = finger;
        onNewTouchOver();
    }

    /// <summary>
    /// The held finger is released when it is the finger being released, or as a fallback when
    /// input reports no fingers left. A release by another finger while one is still down keeps the
    /// capture but still clears _touching.
    /// </summary>
    protected override void onRelease(InputTouchFinger finger) {
        base.onRelease(finger);
        if (_finger == null) {
            return;
        }
        var flag = false;
        if (finger.fingerId == _finger.fingerId) {
            flag = true;
        } else {
            if (_input.countFingers() <= 0) {
                flag = true;
            }
        }
        if (flag) {
            onReleaseMyFinger();
            _finger = null;
        }
        _touching = false;
    }

    /// <summary>
    /// Passing fingers are ignored while one is already held, and also when
    /// dontReactToCapturedFinger is set and the finger is captured elsewhere.
    /// </summary>
    protected override void onOverring(InputTouchFinger finger) {
        base.onOverring(finger);
        if (_finger != null) {
            return;
        }
        if (dontReactToCapturedFinger && finger.captured != null) {
            return;
        }

        passingOver(finger);
    }

    protected virtual void onNewTouchOver() {
        LogHomo.interactor(GetType() + " NEW finger over | " + name, this);
    }

    protected virtual void onReleaseMyFinger() {
        LogHomo.interactor(GetType() + " RELEASE finger |" + name, this);
    }

    protected void passingOver(InputTouchFinger finger) {
        if (assignFingerOnOver) {
            assignFinger(finger);
        }
    }

    /// <summary>
    /// Moves the strength toward the last frame's progress change by a factor of deltaTime*10. At
    /// 60 fps that is about 0.17 of the gap each frame.
    /// </summary>
    protected virtual void registerInnertie() {
        inertieStrenght = Mathf.Lerp(inertieStrenght, getProgress() - getLastProgress(), GameTime.deltaTime * 10);
    }
    /// <summary>
    /// Released or OnRelease becomes OnPress, and OnPress or Pressed becomes Pressed.
    /// </summary>
    protected virtual void update_finger() {
        if (_finger == null) {
            Debug.LogError("impossibluuu");
        }
        registerInnertie();
        switch (TouchState) {
            case StateTouch.OnPress:
                TouchState = StateTouch.Pressed;
                break;
            case StateTouch.Released:
            case StateTouch.OnRelease:
                TouchState = StateTouch.OnPress;
                break;
            default:
                TouchState = StateTouch.Pressed;
                break;
        }
    }

    /// <summary>
    /// Inertia runs before the state step. Pressed or OnPress becomes OnRelease, and every other
    /// state becomes Released.
    /// </summary>
    protected virtual void update_noFinger() {
        applyInnertie();
        switch (TouchState) {
            case StateTouch.Pressed:
            case StateTouch.OnPress:
                TouchState = StateTouch.OnRelease;
                break;
            case StateTouch.OnRelease:
                TouchState = StateTouch.Released;
                break;
            default:
                TouchState = StateTouch.Released;
                break;
        }
    }

    protected virtual void updateSymbol() {

    }

    protected virtual void applyInnertie() {
        inertieStrenght -= inertieStrenght * (1 - inertieValue);
        setProgress(getProgress() + inertieStrenght, true);
    }
    /// <summary>
    /// Passes the held finger itself, so the fingerId check in onRelease matches and the release
    /// goes ahead.
    /// </summary>
    public void releaseMyFinger() {
        onRelease(_finger);
    }
    public PropBase getOwner() {
        return _prop;
    }

    public override string toString() {
        info = base.toString();
        info += "\n  touching?" + isTouching();
        info += "\n  freezed ? " + freeze;
        if (_finger != null) {
            info += "\n finger ? " + _finger;
        } else {
            info += "\n no finger";
        }
        return info;
    }


    private void OnDrawGizmos() {
        drawGizmos(false);
    }

    private void OnDrawGizmosSelected() {
        drawGizmos(true);
    }
    /// <summary>
    /// In edit mode only, keeps the "input" layer in step with whether this object has any
    /// Collider2D.
    /// </summary>
    protected virtual void drawGizmos(bool isSelected) {
        if (!Application.isPlaying) {
            var colliders = gameObject.GetComponents<Collider2D>();
            if (colliders.Length > 0) {
                ToolsLayer.assignLayerMask(gameObject, "input");
            } else {
                ToolsLayer.removeLayerMask(gameObject);
            }
        }
    }



    public virtual void setFreeze(bool value) {
        freeze = value;
    }

    public bool getFreeze() {
        return freeze;
    }

    /// <summary>
    /// InteractorString overrides this to clear its finger offset.
    /// </summary>
    public virtual void resetOffset() {
        Debug.LogWarning("The resetOffset is not setup for this Interactor");
    }
}
