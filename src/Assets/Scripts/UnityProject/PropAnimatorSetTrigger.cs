using UnityEngine;
using UnityEngine.Events;

public class PropAnimatorSetTrigger : PropModule
{
    [ComponentNamePickerAttribute(typeof(Animator), true)]
    public string animatorName;
    public Animator animator;

    [AnimatorParameterPicker(animatorMemberName = "animator", type = AnimatorControllerParameterType.Trigger)]
    public string parameterName;
    private int parameterID;
    private int waitFrame = 1;

    public override string getSummary()
    {
        return "Activate a trigger on the target animator";
    }

    public override void setup()
    {
        base.setup();
        parameterID = Animator.StringToHash(parameterName);
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        if (!string.IsNullOrEmpty(animatorName) && animator == null)
        {
            animator = PropBase.getPropBaseComponent<Animator>(this, animatorName);
        }
    }

    protected override void launch()
    {
        base.launch();
        // Reset on each launch so every run waits one frame again.
        waitFrame = 1;
        animator.SetTrigger(parameterID);
    }

    /// <summary>
    /// The first call after launch fails and the second passes, giving the animator one frame to
    /// take the trigger.
    /// </summary>
    protected override bool check()
    {
        //attention, unity a des bugs qui parfois ne register pas le bool et produit des behaviour de merde 
        //cest pour ça qu'on met tjr à true dans la tool edition et qu'on wait une frame
        if (waitFrame > 0)
        {
            waitFrame--;
            return false;
        }
        
        return true;
    }

    protected override void endProcess()
    {
        base.endProcess();
        if (animator != null)
        {
            // Clearing the trigger at the end keeps an unconsumed one from firing on a later
            // transition.
            animator.ResetTrigger(parameterID);
        }
    }
}
