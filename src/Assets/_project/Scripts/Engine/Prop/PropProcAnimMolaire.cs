/*
 * Hold-driven two-stage animation. While touched, the target moves from `positions[0]` to
 * `positions[1]`, then oscillates between `positions[2]` and `positions[3]`. On release it
 * retraces toward `positions[0]` and ends. It requires an interactor and four positions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropProcAnimMolaire : PropProceduralAnimPositions
{
    public override void setup()
    {
        base.setup();
        if (interactorPlayer == null)
        {
            // Only logs. `proceduralInstructions` still calls `isTouching` on the interactor.
            Debug.LogError("NEED interactor to work");
        }
    }

    protected override IEnumerator proceduralInstructions(Target target)
    {
        float timerAnim = 0;
        bool moving = true;

        // Starts at π/2, the midpoint of `positions[2]` and `positions[3]`, since cos(π/2) = 0.
        float timerSecondAnim = Mathf.PI / 2;
        while (moving)
        {
            if (!_actionPaused)
            {

                if (interactorPlayer.isTouching())
                {
                    if (timerAnim < Mathf.PI)
                    {
                        timerAnim += Time.deltaTime * animSpeed;
                        target.tr.position = Vector3.Lerp(positions[1], positions[0], (Mathf.Cos(timerAnim) + 1) / 2f);
                    }
                    else
                    {
                        timerSecondAnim += Time.deltaTime * animSpeed;
                        target.tr.position = Vector3.Lerp(positions[2], positions[3], (Mathf.Cos(timerSecondAnim) + 1) / 2f);
                    }
                }
                else
                {
                    // Runs the first timer backwards while released. Touching again resumes
                    // forward from wherever it reached.
                    timerAnim -= Time.deltaTime * animSpeed;
                    if (timerAnim >= 0)
                    {
                        target.tr.position = Vector3.Lerp(positions[1], positions[0], (Mathf.Cos(timerAnim) + 1) / 2f);
                    }
                    else
                    {
                        moving = false;
                    }
                }

            }
            yield return null;
        }
        target.End(positions[0]);
        // Waits one frame after placing the target on `positions[0]` before `setupEndCoroutine`
        // runs.
        yield return null;

        setupEndCoroutine(target);

    }
}
