/*
 * On each launch, measures how far the center point lies along the segment from the begin point to
 * the end point and shifts the box collider's horizontal offset to match. The collider and the
 * three transforms can be assigned directly or found by name during one-time setup. A name is
 * looked up only while the matching field is still empty, so a reference assigned in the inspector
 * takes precedence over its name.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ajuste le boxCollider2D pour coller aux dimensions d'un segment
/// </summary>
public class PropAdjustColliderBetween : PropModule
{
    [ComponentNamePickerAttribute(typeof(BoxCollider2D))]
    public string _colliderName;
    public BoxCollider2D _collider;

    [Header("")]
    [ComponentNamePickerAttribute(typeof(Transform))]
    public string beginPointName;
    public Transform beginPoint;

    [Header("")]
    [ComponentNamePickerAttribute(typeof(Transform))]
    public string centerPointName;
    public Transform centerPoint;

    [Header("")]
    [ComponentNamePickerAttribute(typeof(Transform))]
    public string endPointName;
    public Transform endPoint;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        if (!string.IsNullOrEmpty(_colliderName)
            && _collider == null)
        {
            _collider = getPropBaseComponent<BoxCollider2D>(_colliderName);
        }

        if (!string.IsNullOrEmpty(beginPointName)
            && beginPoint == null)
        {
            beginPoint = getPropBaseComponent<Transform>(beginPointName);
        }

        if (!string.IsNullOrEmpty(centerPointName)
            && centerPoint == null)
        {
            centerPoint = getPropBaseComponent<Transform>(centerPointName);
        }

        if (!string.IsNullOrEmpty(endPointName)
            && endPoint == null)
        {
            endPoint = getPropBaseComponent<Transform>(endPointName);
        }
    }

    protected override void launch()
    {
        base.launch();



        // The segment progression is remapped from the 0–1 range to -1–1 (0.5 becomes 0, 0.75
        // becomes 0.5) and used directly as the collider's x offset; the y offset is kept as it
        // was.
        float progress = MathTools.positionOnSegmentProgression(beginPoint.position, endPoint.position, centerPoint.position).Remap(0, 1, -1, 1);

        _collider.offset = new Vector2(progress, _collider.offset.y);

    }

    public override string getSummary()
    {
        return "used in cochlea to readjust the size of the cord collider after it moves";
    }

}
