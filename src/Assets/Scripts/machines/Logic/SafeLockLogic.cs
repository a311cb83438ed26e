/*
 * Combination-lock logic. turnSteps holds signed turn counts, and the running sum up to the
 * current step is the turn count the rotation input must reach next. On each update, the lock
 * faults if the total turns leave the span between the last reached step and the next target,
 * advances when the target is hit, and refreshes the progress gauge. A fault stops updates until a
 * "reset" event.
 */
using UnityEngine;

public class SafeLockLogic : MachineLogic
{

    public InteractorRotation _input;
    public EngineRange _range;
    /// <summary>
    /// For {2, -3, 1}, the successive targets are 2, -1 and 0.
    /// </summary>
    public int[] turnSteps;
    protected int _progressIdx = 0;
    protected int _lastStep = 0;

    protected override void updateEngine()
    {
        base.updateEngine();

        if (hasProperty("fault")) return;

        if (isDone()) return;
        
        checkIfTurningIsOutOfBounds();

        // Advancing compares getTurns, while the bounds check uses getTotalTurns.
        if (_input.getTurns() == solveTurnQtyToNextStep())
            onReachedStep();
        
        updateRange();
       
    }

    public override bool isDone()
    {
        return _progressIdx >= turnSteps.Length;
    }

    public override void eventSolving(string eventId)
    {
        base.eventSolving(eventId);
        if (eventId == "reset")
        {
            _input.resetTurnsCount();
            _progressIdx = 0;
            _lastStep = 0;
            removeProperty("fault");
        }
        else if (eventId == "fault")
        {
            _prop.queueState("fault", false, 0);
        }
    }

    private void updateRange()
    {
        // range is the span in degrees from the last step to the target, and step is the angle
        // travelled past the last step. With lastStep 2, target -1 and angle 360, range is -1080
        // and step -360, so val is 1/3 and, at index 1 of 3 steps, the gauge shows (1 + 1/3) / 3.
        float range = (solveTurnQtyToNextStep() - _lastStep) * 360;
        float step = _input.getAngle() - (_lastStep * 360);
        

        // A zero turnSteps entry makes range 0, and val is set to 0 instead of dividing.
        float val = (range == 0) ? 0f : Mathf.Clamp01((step / range));

        _range.setProgress(((_progressIdx * 1f) + val) / (turnSteps.Length*1f),false);
    }

    private void checkIfTurningIsOutOfBounds()
    {
        int totalTurns = _input.getTotalTurns();

        // The sign of the current step picks the allowed direction; Unity's Mathf.Sign returns 1
        // for 0. For a step of +2 from 0, totals 0 to 2 pass and anything else faults.
        if (Mathf.Sign(turnSteps[_progressIdx]) > 0)
        {
            if (totalTurns != Mathf.Clamp(totalTurns , _lastStep , solveTurnQtyToNextStep()))
                onEvent("fault");
        }
        else
        {
            if (totalTurns != Mathf.Clamp(totalTurns, solveTurnQtyToNextStep() , _lastStep))
                onEvent("fault");
        }
    }

    private void onReachedStep()
    {
        _progressIdx++;
        // The next step is measured from the turn count at which this one was reached.
        _lastStep = _input.getTurns();
    }

    protected int solveTurnQtyToNextStep()
    {
        int rtn = 0;
        // Clamping the index keeps the target at the full sum after completion, so toString can
        // still show it.
        for (int i = 0; i <= Mathf.Min(_progressIdx , turnSteps.Length - 1); i++)
        {
            rtn += turnSteps[i];
        }
        
        return rtn;
    }

    public override string toString()
    {
        base.toString();

        if (hasProperty("fault"))
            info += "\n FAULT";

        info += "\n progress : " + _range.getProgress();

        info += "\n idx " + _progressIdx + " / steps count : " + turnSteps.Length;
        info += "\n target " + _input.getTurns() + " -> " + solveTurnQtyToNextStep();
        info += "\n laststep " + _lastStep;

        if (_progressIdx < turnSteps.Length)
            info += "\n next turn target " + turnSteps[_progressIdx];



        return info;
    }
}
