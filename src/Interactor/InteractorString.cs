/*
 * Moves a target like the end of a string tied to originTarget. While a finger is held, the target
 * follows it but is capped at length from the origin, and progress is the distance divided by
 * length. After release, the target carries on with a speed measured from its own recent movement,
 * kept within length. computeInertieSpeed runs after the base update on every frame, so it
 * measures that frame's movement.
 */
using UnityEngine;

public class InteractorString : InteractorBase {
    [Tooltip("Le point de départ de la ficelle")]
    public Transform originTarget;

    protected Vector3 previousPosition;
    [Tooltip("La longueur de la ficelle")]
    public float length = 1;
    [Tooltip("La longueur supplémentaire avant que le joueur perde le contrôle de la ficelle.\nInfinity veut dire que le joueur ne peut pas perdre le contrôle.")]
    public float controlOffsetLength = float.PositiveInfinity;

    protected Vector2 offsetPositionFinger = Vector2.zero;
    protected Vector2 inertieSpeed = Vector2.zero;

    /// <summary>
    /// With no originTarget set, the string is tied to this object's own transform.
    /// </summary>
    protected override void build() {
        base.build();
        if (originTarget == null) {
            originTarget = transform;
        }
    }

    protected override void engineSetupOnce() {
        base.engineSetupOnce();
        offsetPositionFinger = Vector2.zero;
        previousPosition = target.position;
    }

    protected override void onNewTouchOver() {
        base.onNewTouchOver();
        offsetPositionFinger = (Vector2)target.position - (Vector2)_finger.worldPosition;
    }

    protected override void updateEngine() {
        base.updateEngine();
        computeInertieSpeed();
    }

    /// <summary>
    /// With length 1 and the finger 2.5 units away, progress is 1 and the target sits 1 unit from
    /// the origin in the finger's direction, plus the offset. Control is lost once the distance
    /// goes beyond length plus controlOffsetLength, and an infinite value never reaches that point.
    /// </summary>
    protected override void update_finger() {
        base.update_finger();
        var fingerPosition = (Vector2)_finger.worldPosition;
        var distance = Vector2.Distance(fingerPosition, (Vector2)originTarget.position);
        var progress = Mathf.Clamp01(distance / length);
        target.position = offsetPositionFinger + (Vector2)originTarget.position + (fingerPosition - (Vector2)originTarget.position).normalized * length * progress;
        if (distance > length + controlOffsetLength) {
            releaseMyFinger();
        }
        setProgress(progress);
    }

    /// <summary>
    /// The target moves by the stored speed, is pulled back onto the length circle if it went past
    /// it, and then the speed is scaled by the inherited inertia strength.
    /// </summary>
    protected override void update_noFinger() {
        base.update_noFinger();
        target.position += (Vector3)inertieSpeed;
        if (Vector3.Distance(originTarget.position, target.position) > length) {
            var diffencePosition = target.position - originTarget.position;
            target.position = originTarget.position + diffencePosition.normalized * length;
        }
        inertieSpeed *= inertieStrenght;
    }

    public override void resetOffset() {
        offsetPositionFinger = Vector2.zero;
    }

    /// <summary>
    /// The speed is averaged with the last frame's movement, so a single jump is halved.
    /// </summary>
    protected void computeInertieSpeed() {
        var diffence = (Vector2)(target.position - previousPosition);
        inertieSpeed = (diffence + inertieSpeed) / 2;
        previousPosition = target.position;
    }
}
