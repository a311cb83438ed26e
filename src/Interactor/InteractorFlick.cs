/*
 * Detects a quick swipe and turns it into a short pulse on the range. When a finger is captured,
 * its start point is recorded and the timer is reset. On release, the gesture counts only if it
 * was fast enough, long enough and close enough in angle to flickDirection. eventFlick then
 * toggles progress, fires onFlick and sets frameDelay, and on the next update progress returns to
 * 0.
 */
using System;
using UnityEngine;

public class InteractorFlick : InteractorBase
{
    private Vector3 originPoint;
    private Vector3 destination;
    private Vector3 diff;
    public Vector3 flickDirection = new Vector3(1, 0, 0);
    protected float time;
    public float distance = 1;
    public float timeRef = 0.15f;
    public float angleLimit = 40;
    public Action onFlick;
    protected int frameDelay;

    protected override void onReleaseMyFinger()
    {
        // For example, with timeRef 0.15, distance 1 and angleLimit 40, a release after 0.1 s and
        // 1.5 units at 30° passes, while the same swipe at 50° fails.
        if (time > timeRef) {
            LogHomo.interactor(name + " too slow");
            return;
        }
        destination = _finger.worldPosition;
        destination.z = transform.position.z;
        diff = destination - originPoint;
        if (diff.magnitude < distance) {
            LogHomo.interactor(name + " not far enought");
            return;
        }

        diff.Normalize();
        flickDirection.Normalize();
        var direction = getDirection();
        var angle = Vector3.Angle(direction, diff);
        if (angle > angleLimit) {
            LogHomo.interactor(name + " angle is too wide");
            return;
        }

        eventFlick();
        _finger = null;
    }

    /// <summary>
    /// Progress at or below 0 is set to 1, and anything higher is set to 0.
    /// </summary>
    protected virtual void eventFlick()
    {
        if (range.getProgress() <= 0)
        {
            range.setProgress(1);
        }
        else
        {
            range.setProgress(0);
        }
        if (onFlick != null)
        {
            onFlick();
        }
        frameDelay = 1;
    }

    /// <summary>
    /// The timer grows only while _touching is set. When frameDelay drops from 1 to 0, progress is
    /// reset, which ends the pulse.
    /// </summary>
    protected override void updateEngine() {
        base.updateEngine();
        if (_touching) {
            time += GameTime.deltaTime;
        }
        if (frameDelay>0) {
            frameDelay--;
            if (frameDelay<=0) {
                range.setProgress(0);
            }
        }
    }

    protected override void onNewTouchOver() {
        base.onNewTouchOver();
        originPoint = _finger.worldPosition;
        originPoint.z = transform.position.z;
        time = 0;
    }

    protected Vector3 getDirection() {
        if (range == null) {
            return flickDirection;
        }
        return flickDirection;
    }
    
}
