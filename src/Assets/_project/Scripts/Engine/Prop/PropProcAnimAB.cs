/*
 * Oscillates a target from `positions[0]` to `positions[1]` and back over one 2π cycle of a
 * cosine. A `TilerBorder` scrolls at `+wantedSpeed` on the outbound half and `-wantedSpeed` on the
 * return half. If the target is moved from outside, the timer is recomputed from its new position
 * so motion resumes from there. The loop stops when the cycle completes or the interactor, if any,
 * is no longer touched. The coroutine then ends on `positions[0]`, waits one frame and calls
 * `setupEndCoroutine`.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropProcAnimAB : PropProceduralAnimPositions
{
    [SerializeField] TilerBorder tilerBorder = default;
    [SerializeField] float wantedSpeed = 0.3f;

    protected override IEnumerator proceduralInstructions(Target target)
    {
        float timerAnim = 0;
        _moving = true;

        // Remembers the last position written here, so a mismatch reveals an outside move.
        Vector3 lastTargetPos = target.tr.position;
        while (_moving)
        {
            if (interactorPlayer != null && !interactorPlayer.isTouching())
            {
                _moving = false;
            }
            if (!_actionPaused)
            {
                if (timerAnim < 2 * Mathf.PI)
                {
                    if (lastTargetPos != target.tr.position)
                    {
                        saveTargetPositionInTImer(ref timerAnim, target);
                    }
                    timerAnim += Time.deltaTime * animSpeed;
                    target.tr.position = Vector3.Lerp(positions[1], positions[0], (Mathf.Cos(timerAnim) + 1) / 2f);
                    lastTargetPos = target.tr.position;
                    // `CeilToInt(t/π)` is 1 for t in (0, π] and 2 for t in (π, 2π], so the sign is
                    // +1 outbound and -1 on the return.
                    int tmpSpeed = Mathf.CeilToInt(timerAnim / Mathf.PI) % 2 == 0 ? -1 : 1;
                    tilerBorder.SetTilerSpeed(tmpSpeed * wantedSpeed);
                }
                else
                {
                    _moving = false;
                    tilerBorder.SetTilerSpeed(0);
                }
            }
            else
            {
                // Even while paused, an outside move updates the timer, so motion resumes from the
                // new spot.
                if (lastTargetPos != target.tr.position)
                {
                    lastTargetPos = target.tr.position;
                    saveTargetPositionInTImer(ref timerAnim, target);
                }
                tilerBorder.SetTilerSpeed(0);
            }
            yield return null;
        }
        target.End(positions[0]);
        yield return null;
        setupEndCoroutine(target);
    }

    private void saveTargetPositionInTImer(ref float timerAnim, Target target)
    {
        //c'est pour pas que quand je deplace le target il se passe bizarrement bizarrement
        Vector2 AB = positions[1] - positions[0];
        // Projects the target onto segment A→B (on x and y) and gives the fraction from
        // `positions[0]`, clamped to 0..1.
        float value = Vector2.Dot(target.tr.position - positions[0], AB) / Vector2.Dot(AB, AB);
        value = Mathf.Clamp01(value);
        // Inverts the easing: the fraction is (1 - cos t)/2, so t = acos(1 - 2·fraction). For
        // example, fraction 0.5 gives acos(0) = π/2.
        float newTime = Mathf.Acos((value - 0.5f) * -2);// a = Acos
        if (timerAnim >= Mathf.PI)
        {
            // acos only returns 0..π, so on the return half the time is mirrored to 2π - t. The
            // 0.5 example becomes 3π/2.
            newTime = Mathf.PI + (Mathf.PI - newTime);
        }
        timerAnim = newTime;
    }

    private void SetTilerSpeed(float timer)
    {
        // Same sign rule as in the coroutine: +1 for t in (0, π], -1 for t in (π, 2π].
        int tmpSpeed = Mathf.CeilToInt(timer / Mathf.PI) % 2 == 0 ? -1 : 1;
        tilerBorder.SetTilerSpeed(tmpSpeed * wantedSpeed);
    }

}
