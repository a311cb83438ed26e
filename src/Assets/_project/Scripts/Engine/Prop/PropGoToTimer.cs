/*
 * A go-to move driven by a timer that runs through an easing curve.
 */
using UnityEngine;

public class PropGoToTimer : PropGoTo
{
    public float timerTarget = 1;
    public AnimationCurve easing = AnimationCurve.Linear(0, 0, 1, 1);

    protected float timer = 0;

    protected override void launch()
    {
        base.launch();
        timer = 0;
    }

    public override void updateProgress()
    {
        timer += GameTime.deltaTime;
        // Normalizes time by the duration before easing. For example, with `timerTarget` 2, at 1 s
        // the curve is sampled at 0.5, which the default linear curve maps to 0.5.
        _progress = easing.Evaluate(timer / timerTarget);
    }
}
