/*
 * Sets a bool parameter on an Animator when launched: to true, to false, or to the inverse of its
 * current value. The parameter name is hashed once in setup. At engine setup, the animator is
 * looked up by name only when no inspector reference is assigned.
 */
using UnityEngine;

public class PropAnimatorSetBool : PropModule {

    [ComponentNamePickerAttribute(typeof(Animator),true)]
    public string animatorName;
    public Animator animator;

    [AnimatorParameterPicker(animatorMemberName = "animator", type = AnimatorControllerParameterType.Bool)]
    public string parameterName;
    private int parameterID;
    
    public changeType targetValue;
    public enum changeType
    {
        True,
        False,
        Toggle
    }
    
    public override string getSummary()
    {
        return "Activate a trigger on the target animator";
    }

    public override void setup()
    {
        base.setup();
        // Hashing once lets launch use the int overloads of GetBool and SetBool. setup must run
        // before launch for the ID to match the name.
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

        // Every enum value overwrites this default, so it matters only for values outside the
        // enum.
        var newValue = true;
        switch (targetValue)
        {
            case changeType.True:
                newValue = true;
                break;
            case changeType.False:
                newValue = false;
                break;
            case changeType.Toggle:
                // Toggle reads the animator's current value, so two launches in a row bring the
                // parameter back to where it started.
                newValue = !animator.GetBool(parameterID);
                break;
        }

        animator.SetBool(parameterID, newValue);
    }
}
