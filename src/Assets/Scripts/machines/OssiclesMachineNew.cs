/*
 * Variant of the ossicle rotation puzzle that works on the interactor's accumulated angle,
 * _realTotalAngle, instead of a wrapped 0..1 position. Each level runs from the previous target
 * angle to its own targetedAngle in a required direction. Turning correctly refills lifepoints and
 * fills a third of the gauge per level. Turning wrongly outside the valid region spins the
 * feedback transform and drains lifepoints until Reset rewinds everything. lastAngle stores the
 * previous frame's angle, which drives both the direction test and the crossing test that advances
 * a level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OssiclesMachineNew : MachineLogic
{
    public enum RotationType
    {
        Counterclockwise,
        Clockwise
    }

    [System.Serializable]
    public struct OssicleLevel
    {
        public float targetedAngle;
        public RotationType type;

        public string Print()
        {
            string res = "Targeted Angle : " + targetedAngle.ToString();
            res = res + '\n' + "Type : " + type.ToString();
            return res;
        }
    }

    public InteractorRotation interactor;
    public EngineRange progress;
    public Transform trFeedback;
    public PropBase propVibrate;

    public OssicleLevel[] ld;

    [Range(0, 360)]
    public float feedbackRotationSpeed = 0.25f;

    /// <summary>
    /// Serves both as the life budget and, after the first level, as the margin past startingAngle
    /// needed for a valid position.
    /// </summary>
    [Range(0, 360)]
    public float resetTolerance = 0.25f;
    [Range(0, 360)]
    public float tolerance = 0.1f;

    private int levelIndex = 0;
    private float lifepoints = 0;

    private float startingAngle = 0;
    private float lastAngle = 0;
    /// <summary>
    /// startingAngle and targetAngle bound the current level's span of accumulated angle.
    /// </summary>
    private float targetAngle = 0;

    private bool win = false;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        lifepoints = resetTolerance;
        startingAngle = 0.0f;
        lastAngle = 0.0f;
        targetAngle = ld[levelIndex].targetedAngle;
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        // After a win the update keeps running every frame, even without movement.
        if (interactor.getDeltaProgress() == 0 && !win) return;

        if (progress.getProgress() == 1)
        {
            Win();
        }

        if (RotationDirectionCorrect())
        {
            // Any movement in the correct direction restores the full life budget.
            lifepoints = resetTolerance;

            if (IsInValidPos()) ComputeProgress();

            // Also advances when the angle crossed the target since the last frame. For example,
            // with target 90, last 85 and now 95 the signs differ, so a fast turn that skips the
            // tolerance window still counts.
            if (AlmostEqual(interactor._realTotalAngle, targetAngle, tolerance) || Mathf.Sign(lastAngle - targetAngle) != Mathf.Sign(interactor._realTotalAngle - targetAngle))
            {
                NextLevel();
            }
        }
        else
        {
            if (IsInValidPos()) ComputeProgress();
            else
            {
                FeedbackRotation();
                lifepoints -= Mathf.Abs(DeltaAngle());

                if (lifepoints <= 0.0f)
                {
                    Reset();
                }
            }
        }

        // Recorded after all checks, so the next frame's DeltaAngle measures from here.
        lastAngle = interactor._realTotalAngle;
    }

    private void NextLevel()
    {
        levelIndex++;
        if (levelIndex > ld.Length - 1)
        {
            Win();
            // Keeps levelIndex on the last level so ld lookups stay inside the array.
            levelIndex--;
        }
        else
        {
            // The new level starts where the old target was.
            startingAngle = targetAngle;
            targetAngle = ld[levelIndex].targetedAngle;
            propVibrate.queueState("vibrate-" + levelIndex);
        }
    }

    private void ComputeProgress()
    {
        float res = Mathf.InverseLerp(startingAngle, targetAngle, interactor._realTotalAngle);
        // Each level fills a third of the gauge: levelIndex 1 halfway through gives 1/3 + 0.5/3 =
        // 0.5.
        float val = (levelIndex / 3f) + res / 3f;
        progress.setProgress(val, true);
    }

    private bool IsInValidPos()
    {
        // A full gauge counts as valid.
        if (progress.getProgress() == 1) return true;

        switch (ld[levelIndex].type)
        {
            case RotationType.Clockwise:
                return interactor._realTotalAngle < startingAngle - ((levelIndex == 0) ? 0 : resetTolerance);
            case RotationType.Counterclockwise:
                // Example: counterclockwise on level 1 with startingAngle 90 and resetTolerance 20
                // is valid only above 110. Level 0 needs no margin.
                return interactor._realTotalAngle > startingAngle + ((levelIndex == 0) ? 0 : resetTolerance);
        }
        Debug.LogError("Invalid LD enumerator infos !!");
        return false;
    }

    private bool RotationDirectionCorrect()
    {
        switch (ld[levelIndex].type)
        {
            case RotationType.Clockwise:
                // Clockwise means a falling accumulated angle.
                return DeltaAngle() < 0;
            case RotationType.Counterclockwise:
                return DeltaAngle() > 0;
        }
        Debug.LogError("Invalid LD enumerator infos !!");
        return false;
    }

    private float DeltaAngle()
    {
        return interactor._realTotalAngle - lastAngle;
    }

    private void PrintDebugTurns()
    {
        Debug.Log("Interactor real turns : " + interactor.getRealTotalTurns());
    }

    private void PrintDebugAngle()
    {
        Debug.Log("Interactor real angle : " + interactor._realTotalAngle);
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
            while (tr.rotation != targetRotation)
            {
                AddRotation(tr, speed * factor * GameTime.deltaTime);
                yield return null;


                // Each frame the z angle is within 25 degrees of 0, one repetition is spent. At
                // zero repetitions the transform is snapped to identity, which ends the loop.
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

    private bool AlmostEqual(Quaternion a, Quaternion b, float tolerance)
    {
        float ea = a.eulerAngles.z;
        float eb = b.eulerAngles.z;
        return Mathf.Abs(ea - eb) < tolerance;
    }

    private bool AlmostEqual(float a, float b, float tolerance)
    {
        return Mathf.Abs(a - b) < tolerance;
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

    private void Reset()
    {
        // Launched before levelIndex is cleared, so the unwind uses the failed level's direction.
        CoroutineManager.launch(ResetRotation(trFeedback, 360, ld[levelIndex].type, levelIndex + 1));
        interactor.resetRealAngleValue();

        levelIndex = 0;
        startingAngle = 0.0f;
        lastAngle = 0.0f;
        targetAngle = ld[levelIndex].targetedAngle;
        lifepoints = resetTolerance;
        progress.setProgress(0);
        _prop.queueState("reset");
    }


    private void Win()
    {
        // Guards so "done" is queued only once.
        if (win)
        {
            return;
        }
        _prop.queueState("done", false, 5);
        win = true;
    }
}
