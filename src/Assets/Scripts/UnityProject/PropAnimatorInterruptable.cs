using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Events;
using UnityEngine.UI;


public class PropAnimatorInterruptable : PropAnimatorPlayType
{
    public enum InterruptionType
    {
        Stop,
        BackToStart
    }

    public InterruptionType type;

    public InteractorBase interactor;
    
    public PropInfo stateOnBackToStart;

    public override void setup()
    {
        base.setup();
        // stateOnBackToStart is optional, so it is only set up when assigned.
        if(stateOnBackToStart!=null)
            stateOnBackToStart.setup();
    }

    protected override bool check()
    {
        return base.check();
    }

    /// <summary>
    /// While touching, both modes aim for 1; on release, BackToStart aims for 0 and Stop holds the
    /// current ratio.
    /// </summary>
    public override float getAimValue()
    {
        if (type == InterruptionType.BackToStart)
        {
            //if we are interrupted, we aim for 0 (which is the start), else, we aim for the end
            return interactor.isTouching() ? 1 : 0;
        }
        else
        {
            //if we are interrupted, we aim for current, else, we keep the end
            return interactor.isTouching() ? 1 : getCurrentTimeRatio();
        }
    }

    public override float getEndValue()
    {
        // Defaults to 1 so Stop mode ends at the end while still touching.
        float result = 1;
        if (type == InterruptionType.BackToStart)
        {
            //if we are interrupted, we aim for 0 (which is the start), else, we aim for the end
            result = interactor.isTouching() ? 1 : 0;
        }
        else
        {
            //if we are interrupted, we aim for current, else, we keep the end
            if(!interactor.isTouching())
                result = getCurrentTimeRatio();
        }

        return result;
    }

    protected override void eventAtEnd()
    {
        base.eventAtEnd();
        // A ratio below 1 here means the run was interrupted; this fires in Stop mode too.
        if (getCurrentTimeRatio() < 1)
        {
            if(stateOnBackToStart!=null)
                stateOnBackToStart.launch();
        }
    }
}
