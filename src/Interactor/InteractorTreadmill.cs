/*
 * Rolls progress like a treadmill, driven by finger movement along direction. It can loop from 1
 * back to 0 and can snap to notches. While held, the finger delta projected onto direction moves
 * progress. After release, the last smoothed delta keeps it rolling and decays by computedDrag,
 * while nearby notches pull it in. Once it has been slow for the buffer time, it snaps to the
 * closest notch and fires onSnap. updateEngine also caches the closest notch, its index and its
 * distance on every frame.
 */
using System;
using UnityEngine;

/// <summary>
    /// Le principe de base d'un tapis roulant, plus ou moins un joystick rotatif.
    /// </summary>
public class InteractorTreadmill : InteractorBase {
    public bool loop;
    public Vector2 direction = Vector2.up;
    public float multiplierMovement = 1;
    [Range(0, 1)]
    public float drag = 1;
    /// <summary>
    /// Set on each new touch to 1 - drag³. For example, drag 0.5 gives 0.875 of the momentum kept
    /// per frame, and drag 1 gives 0.
    /// </summary>
    protected float computedDrag = 1;
    /// <summary>
    /// Seconds of slow movement left before snapping. It starts at 0.25 and is reset to 0.5
    /// whenever progress moves.
    /// </summary>
    float bufferStop = 0.25f;
    public System.Action<InteractorTreadmill> onSnap;
    bool _isMoving;
    public bool moving { get { return _isMoving; } }

    protected override void onNewTouchOver() {
        base.onNewTouchOver();
        computedDrag = 1 - drag * drag * drag;
        lastFingerDelta = Vector2.zero;
    }
    Vector2 lastFingerDelta = default(Vector2);

    public override void setFreeze(bool value) {
        base.setFreeze(value);
        if (value) {
            releaseMyFinger();
            lastFingerDelta = default(Vector2);
        }
    }
    protected override void updateEngine() {
        base.updateEngine();
        closestNotch = findClosestNotch(getProgress(), out distanceFromNotch);
        closestNotchIndex = getClosestNotchIndex(closestNotch);
    }

    /// <summary>
    /// The sign comes from the dot product, so a drag against direction rolls backward.
    /// lastFingerDelta is eased halfway toward each new delta, ready for the release.
    /// </summary>
    protected override void update_finger() {
        base.update_finger();
        lastFingerDelta = Vector2.Lerp(lastFingerDelta, _finger.deltaPosition, 0.5f);
        var magnitude = MathTools.v2Project(_finger.deltaPosition, direction);
        var sign = Mathf.Sign(Vector2.Dot(_finger.deltaPosition.normalized, direction));
        roll(magnitude.magnitude * sign * GameTime.deltaTime * multiplierMovement);
    }

    protected override void update_noFinger() {
        base.update_noFinger();
        var progression = 0f;
        lastFingerDelta *= computedDrag;
        var magnitude = MathTools.v2Project(lastFingerDelta, direction);
        var sign = Mathf.Sign(Vector2.Dot(lastFingerDelta, direction));
        progression = magnitude.magnitude * sign * multiplierMovement;

        #region Notches
        // The pull is sign·(1-s)·s·notchPower, where s is the clamped distance divided by
        // notchWidth. With width 0.2 and distance 0.1, s is 0.5 and the pull is 1.5. The
        // multiplier falls to 0 as speed nears notchMinSpeed, so fast rolls pass notches by.
        var notchStrength = 0f;
        if (!notches.isNullOrEmpty()) {
            var progress = getProgress();
            var distance = findDistanceFromClosestNotch(progress);
            distance = Mathf.Clamp(distance, -notchWidth, notchWidth);
            notchStrength = Mathf.Abs(distance) / notchWidth;
            var power = Mathf.Sign(distance) * (1 - notchStrength) * notchPower;
            var multiplier = 1 - Mathf.Clamp01(Mathf.Abs(progression) / notchMinSpeed);
            multiplier = Mathf.Pow(multiplier, 4.0f);
            lastFingerDelta -= lastFingerDelta * computedDrag * multiplier * GameTime.deltaTime;
            progression += power * multiplier * notchStrength;
        }
        #endregion

        // A progression below 0.03 counts as stopped.
        var flag = Mathf.Abs(progression) < 0.03f;
        if (flag && _isMoving) {
            _isMoving = false;
        } else if (!flag && !_isMoving) {
            _isMoving = true;
        }
        if (flag) {
            bufferStop -= GameTime.deltaTime;
        } else {
            bufferStop = 0.5f;
        }
        // Once the buffer runs out, progress snaps to the notch closest to where it was heading.
        // With no notches, it simply stays where it is.
        flag = bufferStop <= 0;
        if (!flag) {
            roll(progression * GameTime.deltaTime);
        } else {
            if (!notches.isNullOrEmpty()) {
                var distance = 0f;
                var progress = getProgress();
                var closestNotch = findClosestNotch(progress + progression, out distance);
                setProgress(closestNotch);
                if (progress != closestNotch && onSnap != null) {
                    onSnap(this);
                }
            }
        }
    }

    protected override void updateSymbol() {
        base.updateSymbol();
    }

    #region Notches

    [Header("Notch")]
    [Range(0.0001f, 1)]
    public float notchWidth = 1;
    public float notchMinSpeed = 4;
    public float notchPower = 6;
    public float[] notches = new float[0];
    [HideInInspector]
    public int closestNotchIndex;
    [HideInInspector]
    public float closestNotch;
    [HideInInspector]
    public float distanceFromNotch;

    /// <summary>
    /// Donne l'index de la valeur donnée comme étant l'index d'un "notch"
    /// </summary>
    /// <param name="ClosestNotchValue"></param>
    /// <returns></returns>
    public int getClosestNotchIndex(float ClosestNotchValue) {
        // An exact match is tried first, then the nearest notch. The result is -1 when there are
        // no notches.
        for (int i = 0; i < notches.Length; i++) {
            if (notches[i] == ClosestNotchValue) {
                return i;
            }
        }
        var dummyFloat = 0f;
        ClosestNotchValue = findClosestNotch(ClosestNotchValue, out dummyFloat);
        for (int i = 0; i < notches.Length; i++) {
            if (notches[i] == ClosestNotchValue) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// In loop mode, a notch more than 0.5 away is shifted by one toward the side of ratio. With
    /// ratio 0.9 and a notch at 0.05, the distance becomes 0.15 instead of -0.85. The notch is
    /// returned unshifted with a signed distance, and an empty array gives -1 with an infinite
    /// distance.
    /// </summary>
    private float findClosestNotch(float ratio, out float distance) {
        float closestNotch = -1;
        distance = float.PositiveInfinity;
        var sign = Mathf.Sign(ratio - 0.5f);
        foreach (var n in notches) {
            var ratio2 = n;
            var diffence = ratio2 - ratio;
            if (loop && Mathf.Abs(diffence)>0.5f) {
                ratio2 += sign;
                diffence = ratio2 - ratio;
            }
            if (Mathf.Abs(diffence) < Mathf.Abs(distance)) {
                distance = diffence;
                closestNotch = n;
            }
        }
        return closestNotch;
    }

    /// <summary>
    /// Returns the signed gap to the nearest notch, using the same wrap as findClosestNotch when
    /// loop is set.
    /// </summary>
    private float findDistanceFromClosestNotch(float progress) {
        var mininal = float.PositiveInfinity;
        if (loop) {
            var sign = Mathf.Sign(progress - 0.5f);
            foreach (var n in notches) {
                var distance2 = n;
                var diffence = distance2 - progress;
                if (Mathf.Abs(diffence) > 0.5f) {
                    distance2 += sign;
                    diffence = distance2 - progress;
                }
                if (Mathf.Abs(diffence) < Mathf.Abs(mininal)) {
                    mininal = diffence;
                }
            }
        } else {
            foreach (var n in notches) {
                var d = n - progress;
                if (Mathf.Abs(d) < Mathf.Abs(mininal)) {
                    mininal = d;
                }
            }
        }        
        return mininal;
    }
    #endregion Notches


    /// <summary>
    /// In loop mode, a result past either end wraps by one, so 1.1 becomes 0.1.
    /// </summary>
    protected void roll(float rollProgress) {
        if (loop) {
            var progress = range.getProgress() + rollProgress;
            if (progress > 1) {
                progress--;
            } else if (progress < 0) {
                progress++;
            }
            range.setProgress(progress);
        } else {
            range.incrementProgress(rollProgress);
        }
    }

    /// <summary>
    /// True within 0.05 of either end, which are the same point when loop is set.
    /// </summary>
    public bool isAtNeutralNotch() {
        return getProgress() < 0.05f || getProgress() > 0.95f;
    }
}
