/*
 * Coroutine animations that move a target between entries of `positions`. It uses a cosine easing
 * `(cos(t)+1)/2`, which is 1 at t = 0 and 0 at t = π. Since the lerp runs from `positions[1]` to
 * `positions[0]`, the target sits on `positions[0]` at t = 0 and on `positions[1]` at t = π. While
 * `_actionPaused` is set, each loop only yields, so the animation freezes without ending. After
 * the switch, the target ends on `positions[0]`, and `loop` restarts the animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropPhysicAnim : PropProceduralAnim
{
    public enum AnimType { MoveFrom_A_To_B_TO_A, MoveMolaires }

    [SerializeField] protected Vector3[] positions = default;
    public AnimType type = default;

    protected override IEnumerator proceduralInstructions(Target target)
    {
        float timerAnim = 0;
        bool moving = true;

        switch (type)
        {
            case AnimType.MoveFrom_A_To_B_TO_A:

                // A-to-B-to-A needs at least two positions. One full cycle is t from 0 to 2π,
                // which takes 2π/`animSpeed` seconds.
                while (moving)
                {
                    if (!_actionPaused)
                    {
                        if (timerAnim < 2 * Mathf.PI)
                        {
                            timerAnim += Time.deltaTime * animSpeed;
                            target.tr.position = Vector3.Lerp(positions[1], positions[0], (Mathf.Cos(timerAnim) + 1) / 2f);
                        }
                        else
                        {
                            moving = false;
                        }
                    }
                    yield return null;
                }
                target.End(positions[0]);


                break;
            // Needs at least four positions.
            case AnimType.MoveMolaires:

                // Starts the second oscillation at its midpoint: cos(π/2) = 0, so the blend is 0.5
                // between `positions[2]` and `positions[3]`.
                float timerSecondAnim = Mathf.PI / 2;
                while (moving)
                {
                    if (!_actionPaused)
                    {

                        // While the player holds touch, the target first travels from
                        // `positions[0]` to `positions[1]`, then swings between `positions[2]` and
                        // `positions[3]` for as long as the touch lasts.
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
                            // On release, the first timer runs backwards, so the target retraces
                            // toward `positions[0]`. The loop ends once the timer drops below 0.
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

                break;
        }
        target.End(positions[0]);
        if (loop)
        {
            startAnimatingTarget();
        }
    }
}
