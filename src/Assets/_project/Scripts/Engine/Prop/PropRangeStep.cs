/*
 * Every update, quantizes the origin range's progress down to a multiple of `step` and writes the
 * result to the target range. `check` is always false, so it runs until stopped.
 */
using UnityEngine;

public class PropRangeStep : PropModule
{
    public EngineRange origin = default;
    public EngineRange target = default;
    public float step = 0.1f;

    private void OnValidate()
    {
        // Blocks a zero step, which would divide by zero in `updateModule`.
        if (step == 0)
        {
            Debug.LogError("can't be == 0");
            step = 0.1f;
        }
    }

    public override string getSummary() => "transform le range de l'origin en clamp par step";

    protected override bool check() => false;

    protected override void updateModule()
    {
        base.updateModule();
        float progress = origin.getProgress();

        // Floors, not rounds. For example, progress 0.37 with step 0.1 gives floor(3.7) = 3, so
        // the target gets 0.3.
        int clampRatio = Mathf.FloorToInt(progress / step);
        target.setProgress(clampRatio * step, false);
    }

    public float getTargetProgress() => target.getProgress();
}
