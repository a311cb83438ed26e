/*
 * Keeps the rotation's progress between minAngle and maxAngle. Finger deltas move progress
 * directly, and each engine update writes the matching angle, offset from the pivot's starting z,
 * back onto the pivot.
 */
using UnityEngine;

/// <summary>
/// A rotation bounded between two angles : progress 0 at minAngle, 1 at maxAngle, and the target shows it
/// </summary>
public class InteractorRotationLimit : InteractorRotation
{
    public float minAngle = 0f;
    public float maxAngle = 270f;
    protected float _startAngle;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        // The pivot's starting z angle is taken once, and later angles are added to it.
        _startAngle = getPivot().localEulerAngles.z;
    }

    protected override void rotate(float delta)
    {
        // For min 0, max 270 and progress 0.5, the angle is 135; a delta of +200 gives 335,
        // clamped to 270, so progress becomes 1. The base rotate never runs, so the pivot is not
        // turned here.
        float angle = Mathf.Clamp(Mathf.Lerp(minAngle, maxAngle, getProgress()) + delta, minAngle, maxAngle);
        setProgress(Mathf.InverseLerp(minAngle, maxAngle, angle), true);
    }

    protected override void updateEngine()
    {
        base.updateEngine();
        // Both totals show the clamped angle, not the accumulated turns.
        _totalAngle = _realTotalAngle = Mathf.Lerp(minAngle, maxAngle, getProgress());
        Vector3 euler = getPivot().localEulerAngles;
        getPivot().localEulerAngles = new Vector3(euler.x, euler.y, _startAngle + _totalAngle);
    }
}
