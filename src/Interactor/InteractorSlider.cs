/*
 * Drags a target along one local axis between startLocalPosition and endLocalPosition and maps its
 * place to a progress from 0 to 1. Both end points of the track are computed once at setup. While
 * a finger is held, its point is taken into the parent's space, projected onto that track and
 * converted to a progress, with any direction lock applied. updateSymbol then moves the target
 * toward the position for the current progress, using the chosen transition.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class InteractorSlider : InteractorBase {
    public enum e2DAxe { Horizontal, Vertical };

    public e2DAxe axe;
    Vector2 sliderStartPosition;
    Vector2 sliderEndPosition;

    public eTransfertType transitionType;
    public float startLocalPosition = -1;
    public float endLocalPosition = 1;
    /// <summary>
    /// The gap between the finger and the target when it was caught, so dragging keeps that gap
    /// instead of snapping the target onto the finger.
    /// </summary>
    Vector2 fingerPositionOffset = Vector2.zero;
    public float transitionSpeed = 1;

    /// <summary>
    /// Both end points keep the target's other local coordinates as they are at setup, so the track
    /// runs parallel to the chosen axis through the target's starting place.
    /// </summary>
    protected override void engineSetupOnce() {
        base.engineSetupOnce();
        sliderStartPosition = getLocalPositionByProgress(0);
        sliderEndPosition = getLocalPositionByProgress(1);
    }

    protected override void onNewTouchOver() {
        base.onNewTouchOver();
        fingerPositionOffset = (Vector2)target.parent.InverseTransformPoint(_finger.worldPosition) - (Vector2)target.localPosition;
    }

    protected override void update_finger() {
        base.update_finger();
        var localPoint = (Vector2)target.parent.InverseTransformPoint(_finger.worldPosition) - fingerPositionOffset;
        localPoint = MathTools.projectPointOnSegment2D(sliderStartPosition, sliderEndPosition, localPoint, false);
        var progress = getProgress();
        switch (axe) {
            case e2DAxe.Horizontal:
                // InverseLerp clamps to the range 0 to 1. With start -1 and end 1, a local x of
                // 0.5 gives 0.75.
                progress = Mathf.InverseLerp(startLocalPosition, endLocalPosition, localPoint.x);
                break;
            case e2DAxe.Vertical:
                progress = Mathf.InverseLerp(startLocalPosition, endLocalPosition, localPoint.y);
                break;
        }
        // Returning before setProgress keeps the old progress. Positif refuses a decrease and
        // Negatif refuses an increase.
        switch (_lock) {
            case lockType.Positif:
                if (getLastProgress() > progress) {
                    return;
                }
                break;
            case lockType.Negatif:
                if (getLastProgress() < progress) {
                    return;
                }
                break;
        }
        setProgress(progress);
    }

    /// <summary>
    /// Lerp moves a fraction transitionSpeed*deltaTime of the remaining gap, MoveToward moves at
    /// most transitionSpeed units per second, and Accelerate places the target directly, just as
    /// Instant does.
    /// </summary>
    protected override void updateSymbol() {
        base.updateSymbol();
        var position = getLocalPositionByProgress(getProgress());
        switch (transitionType) {
            case eTransfertType.Instant:
                target.localPosition = position;
                break;
            case eTransfertType.Lerp:
                target.localPosition = Vector3.Lerp(target.localPosition, position, transitionSpeed * GameTime.deltaTime);
                break;
            case eTransfertType.MoveToward:
                target.localPosition = Vector3.MoveTowards(target.localPosition, position, transitionSpeed * GameTime.deltaTime);
                break;
            case eTransfertType.Accelerate:
                target.localPosition = position;
                break;
        }
    }

    /// <summary>
    /// Only the axis coordinate is replaced, so the other components come from the target's current
    /// local position.
    /// </summary>
    protected Vector3 getLocalPositionByProgress(float progress) {
        var position = target.localPosition;
        switch (axe) {
            case e2DAxe.Horizontal:
                position.x = Mathf.Lerp(startLocalPosition, endLocalPosition, progress);
                break;
            case e2DAxe.Vertical:
                position.y = Mathf.Lerp(startLocalPosition, endLocalPosition, progress);
                break;
        }
        return position;
    }

    protected override void drawGizmos(bool isSelected) {
        base.drawGizmos(isSelected);
        if (target == null || target.parent == null) {
            return;
        }
        Gizmos.color = ToolsColor.setAlpha(Color.white, 0.75f);
        Gizmos.DrawLine(target.parent.TransformPoint(getLocalPositionByProgress(0)), target.parent.TransformPoint(getLocalPositionByProgress(1)));
    }
}
