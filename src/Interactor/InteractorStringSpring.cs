/*
 * After release, pulls the string's target back toward originTarget with a damped spring, once it
 * is farther than springLength.
 */
using System;
using UnityEngine;

public class InteractorStringSpring : InteractorString
{

    public float springLength = 1;
    [Range(0.01f, 1)]
    public float springDrag = 0.1f;
    protected Vector2 springForce = Vector2.zero;

    protected override void onNewTouchOver() {
        base.onNewTouchOver();
        springForce = Vector2.zero;
    }

    protected override void update_noFinger() {
        base.update_noFinger();
        var direction = (Vector2)(originTarget.position - target.position);
        var distance = Vector2.Distance((Vector2)originTarget.position, (Vector2)target.position);
        // With springLength 1 and a distance of 1.5, the force grows by 0.5*deltaTime toward the
        // origin on each frame.
        if (distance > springLength) {
            springForce += direction.normalized * (distance/springLength - 1) * GameTime.deltaTime;
        }
        // Drag applies every frame, even within springLength, so the motion dies out.
        springForce = (springForce) * (1 - springDrag);
        target.position += (Vector3)springForce;
    }


}
