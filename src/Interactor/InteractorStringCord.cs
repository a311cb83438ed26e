/*
 * Makes a released string swing back toward a point on a segment. On release, originTarget is
 * moved to the point on the segment from beginPoint to endPoint nearest the target. After that,
 * each frame eases a velocity toward the gap between the target and that point and moves the
 * target by it.
 */
using UnityEngine;

/// <summary>
/// Une ficelle c'est flexible :)
/// </summary>
public class InteractorStringCord : InteractorString {

    [Header("")]
    [ComponentNamePicker(typeof(Transform), true)]
    public string beginPointName;
    public Transform beginPoint;
    [Header("")]
    [ComponentNamePicker(typeof(Transform), true)]
    public string endPointName;
    public Transform endPoint;

    Vector2 direction;
    Vector2 newDirection;
    public int strenght = 10;

    /// <summary>
    /// Names are resolved only when the Transform is not already assigned.
    /// </summary>
    protected override void engineSetupOnce() {
        base.engineSetupOnce();
        if (!string.IsNullOrEmpty(beginPointName) && beginPoint == null) {
            beginPoint = PropBase.getPropBaseComponent<Transform>(this, beginPointName);
        }
        if (!string.IsNullOrEmpty(endPointName) && endPoint == null) {
            endPoint = PropBase.getPropBaseComponent<Transform>(this, endPointName);
        }
    }

    protected override void onReleaseMyFinger() {
        base.onReleaseMyFinger();
        originTarget.position = MathTools.projectPointOnSegment2D(beginPoint.position, endPoint.position, target.position, true);
        direction = (Vector2) (originTarget.position - target.position);
        newDirection = Vector2.zero;
    }

    /// <summary>
    /// This does not call the base, so the inertia, TouchState steps and length clamp of the parent
    /// classes do not run while the string is released.
    /// </summary>
    protected override void update_noFinger() {
        newDirection = (Vector2)(originTarget.position - target.position);
        direction = (Vector2) Vector3.Lerp(direction, newDirection, GameTime.deltaTime*strenght);
        target.position += (Vector3) direction;
    }
}
