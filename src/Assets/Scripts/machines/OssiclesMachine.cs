/*
 * Rotation puzzle over a list of levels, each a target position on the interactor's 0..1 circle
 * plus a required direction. Turning the correct way fills the progress gauge, and reaching the
 * target within the valid arc advances the level. Turning the wrong way spins the feedback
 * transform and either takes progress back or, outside the valid arc, drains lifepoints until a
 * reset. startPoint, levelIndex and lifepoints are shared by the checks, which read the
 * interactor's progress and per-frame delta. Finishing the last level queues "done".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OssiclesMachine : MachineLogic
{
    public enum RotationType
    {
        Counterclockwise,
        Clockwise
    }

    [System.Serializable]
    public struct OssicleLevel
    {
        [Range(0, 1)]
        public float targetedAngle;
        public RotationType type;
    }

    public InteractorRotation interactor;
    public EngineRange progress;
    public Transform trFeedback;

    /// <summary>
    /// targetedAngle is a fraction of a full turn.
    /// </summary>
    public OssicleLevel[] ld;

    [Range(0, 360)]
    public float feedbackRotationSpeed = 0.25f;

    /// <summary>
    /// Life budget per level, in interactor progress units lost while turning the wrong way outside
    /// the valid arc.
    /// </summary>
    [Range(0, 0.5f)]
    public float resetTolerance = 0.25f;
    [Range(0, 0.5f)]
    public float tolerance = 0.1f;

    private int levelIndex = 0;

    private float lifepoints = 0;
    /// <summary>
    /// Where the current level's arc begins. originalPoint is the first level's start and is
    /// restored on reset.
    /// </summary>
    private float startPoint = 0;
    private float originalPoint = 0;

    private bool win = false;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        startPoint = interactor.getProgress();
        lifepoints = resetTolerance;
        originalPoint = interactor.getProgress();
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        // if nothing moved, the puzzle is won or a reset is running, bye
        if (interactor.getDeltaProgress() == 0 || win || ResetInProgress()) return;

        if (RotateInValidDirection())
        {
            progress.addProgress(ComputeProgress());

            // The target test wraps around the circle, so with tolerance 0.05 a target of 0.02 is
            // also reached at 0.98.
            if (AlmostEqual(interactor.getProgress(), ld[levelIndex].targetedAngle, tolerance) && IsValidPos())
            {
                NextLevel();
            }
        }
        else
        {
            FeedbackRotation();
            if (IsValidPos())
            {
                progress.addProgress(-ComputeProgress());
            }
            else
            {
                lifepoints -= Mathf.Abs(interactor.getDeltaProgress());

                if (lifepoints <= 0.0f)
                {
                    Reset();
                }
            }
        }

    }

    private void AddRotation(Transform target, float amount)
    {
        Quaternion q = target.rotation;
        float angle = q.eulerAngles.z;
        angle += amount;
        target.rotation = Quaternion.Euler(q.eulerAngles.x, q.eulerAngles.y, angle);
    }

    private IEnumerator ResetRotation(Transform tr, float speed, RotationType type, int repetions = 0)
    {
        Quaternion targetRotation = Quaternion.Euler(Vector3.zero);

        float factor = 1;

        if (type == RotationType.Clockwise)
        {
            factor = -1;
        }

        if (tr != null)
        {
            // Spins tr until it reaches identity. Each frame its z angle is within 0..25 degrees,
            // one repetition is spent; only when none are left is it snapped to identity, which
            // ends the loop.
            while (tr.rotation != targetRotation)
            {
                AddRotation(tr, speed * factor * GameTime.deltaTime);
                yield return null;

                if (AlmostEqual(tr.rotation, targetRotation, 25))
                {
                    if (repetions == 0)
                    {
                        tr.rotation = targetRotation;
                    }
                    else
                    {
                        repetions--;
                    }
                }
            }
            tr.rotation = targetRotation;
        }

    }

    private void FeedbackRotation()
    {
        switch (ld[levelIndex].type)
        {
            case RotationType.Clockwise:
                AddRotation(trFeedback, -feedbackRotationSpeed * GameTime.deltaTime);
                break;
            case RotationType.Counterclockwise:
                AddRotation(trFeedback, feedbackRotationSpeed * GameTime.deltaTime);
                break;
            default:
                break;
        }
    }

    private bool ResetInProgress()
    {
        return _prop.isAtState("reset") || interactor.enabled == false;
    }

    private void NextLevel()
    {
        levelIndex++;
        lifepoints = resetTolerance;
        // Set before the win check: finishing level 0 of 3 shows 1/3, and the last level shows 1.
        progress.setProgress(((float)levelIndex) / ld.Length);
        if (levelIndex >= ld.Length)
        {
            Debug.Log("Win!!!");
            win = true;
            _prop.queueState("done");
            return;
        }
        // The next level's arc starts where this one was completed.
        startPoint = interactor.getProgress();
    }

    private bool IsValidPos()
    {
        float a = ld[levelIndex].targetedAngle;
        float b = interactor.getProgress();

        switch (ld[levelIndex].type)
        {
            case RotationType.Clockwise:
                if (startPoint < a)
                {
                    return !IsBetween(b, startPoint, a);
                }
                else
                {
                    return IsBetween(b, a, startPoint);
                }
            case RotationType.Counterclockwise:
                // Counterclockwise raises progress, so the arc is the direct span when start is
                // below target and the wrapped complement otherwise.
                if (startPoint < a)
                {
                    return IsBetween(b, startPoint, a);
                }
                else
                {
                    return !IsBetween(b, a, startPoint);
                }
            default:
                Debug.LogWarning("What the fuckydy fuck ?");
                return false;
        }
    }

    private float CircleSum(float a, float b)
    {
        // Wraps the sum into 0..1: 0.95 + 0.1 gives 0.05, and 0.05 - 0.1 gives 0.95.
        float result = a + b;
        if (result < 0)
        {
            while (Mathf.Abs(result) > 1)
            {
                result++;
            }
            result = 1 + result;
        }
        while (result >= 1)
        {
            result--;
        }
        return result;
    }

    private bool IsBetween(float value, float floor, float ceiling)
    {
        bool condCeiling = value < ceiling;
        bool condFloor = value > floor;
        return condCeiling && condFloor;
    }

    private bool AlmostEqual(float a, float b, float tolerance)
    {
        float upper = CircleSum(b, tolerance);
        float lower = CircleSum(b, -tolerance);
        bool cond1 = a <= upper;
        bool cond2 = a >= lower;
        // When the window crosses 0 the upper bound falls below the lower, so either side matches.
        // For example, b 0.05 and tolerance 0.1 accept a up to 0.15 or from 0.95.
        return (upper < lower) ? (cond1 || cond2) : (cond1 && cond2);
    }

    private bool AlmostEqual(Quaternion a, Quaternion b, float tolerance)
    {
        // Compares z in degrees with no wrap around 360.
        bool cond1 = a.eulerAngles.z <= b.eulerAngles.z + tolerance;
        bool cond2 = a.eulerAngles.z >= b.eulerAngles.z - tolerance;
        return cond1 && cond2;
    }

    private float ComputeProgress()
    {
        float valueAtRotation = Mathf.Abs(interactor.getDeltaProgress());
        float maxPossibleValue = GetMaxDist();

        valueAtRotation /= maxPossibleValue;
        // levelIndex / ld.Length is integer division and is 0 for every level index below
        // ld.Length. So three levels, an arc of 0.5 and a delta of 0.05 give 0.1 / 3, about 0.033.
        valueAtRotation = (valueAtRotation + levelIndex / ld.Length) / ld.Length;

        return valueAtRotation;
    }

    public float GetMaxDist()
    {
        // Length of the arc from startPoint to the target in the required direction. For example,
        // clockwise from 0.1 to 0.7 wraps and gives 1 - 0.6 = 0.4.
        float targetedAngle = ld[levelIndex].targetedAngle;
        float res = 0;

        switch (ld[levelIndex].type)
        {
            case RotationType.Clockwise:
                if (startPoint < targetedAngle)
                {
                    res = 1 - MaxDistance();
                }
                else
                {
                    res = MaxDistance();
                }
                break;
            case RotationType.Counterclockwise:
                if (startPoint < targetedAngle)
                {
                    res = MaxDistance();
                }
                else
                {
                    res = 1 - MaxDistance();
                }
                break;
            default:
                break;
        }

        return Mathf.Abs(res);
    }

    public float MaxDistance()
    {
        return Mathf.Abs(startPoint - ld[levelIndex].targetedAngle);
    }

    private bool RotateInValidDirection()
    {
        switch (ld[levelIndex].type)
        {
            case RotationType.Clockwise:
                // Clockwise means a falling interactor progress.
                return interactor.getDeltaProgress() < 0;
            case RotationType.Counterclockwise:
                return interactor.getDeltaProgress() > 0;
            default:
                return false;
        }
    }

    private void Reset()
    {
        // Launched before levelIndex is cleared, so the unwind uses the failed level's direction
        // and levelIndex + 1 repetitions.
        CoroutineManager.launch(ResetRotation(trFeedback, 360, ld[levelIndex].type, levelIndex + 1));
        levelIndex = 0;
        startPoint = originalPoint;
        lifepoints = resetTolerance;
        progress.setProgress(0);
        // The "reset" state makes ResetInProgress freeze input in updateEngine.
        _prop.queueState("reset");
    }
}
