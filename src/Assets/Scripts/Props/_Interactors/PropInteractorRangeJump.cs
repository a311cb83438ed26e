/*
 * Passes once an interactor's progress changes between two consecutive updates by at least
 * range_deltaJump. launch resets the state, and updateModule measures each frame until the jump is
 * found.
 */
using UnityEngine;

public class PropInteractorRangeJump : PropModule
{
    [SerializeField] private InteractorBase interactor;
    [SerializeField] private float range_deltaJump = 0.1f;

    private float range;
    /// <summary>
    /// Null means no earlier sample yet; launch clears it so deltas never span two runs.
    /// </summary>
    private float? range_LastFrame;
    private float range_delta;
    private bool isDone;

    //-------------------------------------------
    public PropInteractorRangeJump() { }
    public override string getSummary() { return "est-ce que le range d'un interactor a fait d'une frame a une autre un saut de valeur supérieur a un delta donné"; }
    protected override void launch()
    {
        base.launch();

        isDone = false;
        range_LastFrame = null;

        if (interactor == null)
        {
            // With no interactor, the module is marked done at once, so check passes immediately.
            isDone = true;
            return;
        }
    }
    protected override bool check()
    {
        return isDone;
    }
    protected override void updateModule()
    {
        base.updateModule();

        if (!isDone)
        {
            CheckFailDetected();
        }

    }
    public override string toString()
    {
        info = base.toString();
        info += "\n range delta = " + range_delta;
        return info;
    }
    private void CheckFailDetected()
    {
        if (range_LastFrame == null)
        {
            // The first sample is compared with itself and gives a delta of 0.
            range_LastFrame = interactor.getProgress();
        }

        range = interactor.getProgress();
        range_delta = Mathf.Abs(range - range_LastFrame.Value);

        // Example: with a threshold of 0.1, a progress change from 0.3 to 0.45 gives a delta of
        // 0.15, which is done.
        if (range_delta >= range_deltaJump)
        {
            isDone = true;
        }

        // The current reading becomes the next frame's baseline.
        range_LastFrame = range;
    }
}
