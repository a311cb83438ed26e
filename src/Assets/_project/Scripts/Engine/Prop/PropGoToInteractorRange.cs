/*
 * A go-to move whose progress is read from an interactor rather than from time.
 */
using UnityEngine;

public class PropGoToInteractorRange : PropGoTo
{
    public bool neverEnd = default;
    public InteractorBase interactor;

    public override void updateProgress()
    {
        // Replaces the progress each frame instead of accumulating it, so the transform follows
        // the interactor back and forth.
        _progress = interactor.getProgress();
    }

    protected override bool check()
    {
        // `neverEnd` keeps the module running even once the target position is reached.
        if (neverEnd) { return false; }
        return base.check();
    }
}
