/*
 * Keeps the string's target inside a rectangle around originTarget and makes it fall and bounce
 * after release. While held, it follows the finger as InteractorString does, but clamped to
 * bounds. Once released, the parent's inertia runs first, then a vertical falling speed is
 * applied. That speed is flipped and damped at the bottom edge.
 */
using UnityEngine;

public class InteractorStringGravity : InteractorString {

    public float groundHeight;
    public Rect bounds = new Rect(-5, -5, 10, 10);
    public float gravityStrenght = -9.81f;
    protected float fallingSpeed;
    [Range(0, 1)]
    public float rebondForce = 0.7f;

    /// <summary>
    /// This does not call the base, so TouchState and inertia are not updated while held.
    /// fallingSpeed is reset every frame, so the fall starts from a small downward speed after
    /// release.
    /// </summary>
    protected override void update_finger() {
        fallingSpeed = gravityStrenght * GameTime.deltaTime*10;
        var fingerPosition = (Vector2)_finger.worldPosition;
        var distance = Vector2.Distance(fingerPosition, (Vector2)originTarget.position);
        var progress = Mathf.Clamp01(distance / length);
        var desiredPosition = offsetPositionFinger + (Vector2)originTarget.position + (fingerPosition - (Vector2)originTarget.position).normalized * length * progress;
        target.position = clampPosition(desiredPosition);
        if (distance > length + controlOffsetLength) {
            releaseMyFinger();
        }
        setProgress(progress);
    }

    protected override void onReleaseMyFinger() {
        base.onReleaseMyFinger();
    }

    protected override void update_noFinger() {
        base.update_noFinger();
        var desiredPosition = target.position;
        desiredPosition.y += GameTime.deltaTime * fallingSpeed;
        // A falling speed of -3 hitting the bottom edge becomes 2.1 with rebondForce 0.7.
        if (desiredPosition.y <= originTarget.position.y + bounds.position.y - bounds.height / 2) {
            fallingSpeed *= -rebondForce;
        } else {
            fallingSpeed += GameTime.deltaTime * gravityStrenght;
        }
        target.position = clampPosition(desiredPosition);
    }

    /// <summary>
    /// bounds.position sets the rectangle's centre relative to originTarget. With the default
    /// bounds and the origin at 0, x is kept between -10 and 0.
    /// </summary>
    private Vector3 clampPosition(Vector3 position) {
        position.x = Mathf.Clamp(position.x, originTarget.position.x + bounds.position.x - bounds.width / 2, originTarget.position.x + bounds.position.x + bounds.width / 2);
        position.y = Mathf.Clamp(position.y, originTarget.position.y + bounds.position.y - bounds.height / 2, originTarget.position.y + bounds.position.y + bounds.height / 2);
        return position;
    }
}
