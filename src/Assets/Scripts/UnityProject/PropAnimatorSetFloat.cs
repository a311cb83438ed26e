/*
 * Copies an EngineRange's progress into a float parameter of an Animator at launch. The parameter
 * name is hashed in setup. At engine setup, the animator is looked up by name only if none is
 * assigned.
 */
using UnityEngine;

public class PropAnimatorSetFloat : PropModule {

    [ComponentNamePickerAttribute(typeof(Animator),true)]
    public string animatorName;
    public Animator animator;

    [AnimatorParameterPicker(animatorMemberName = "animator", type = AnimatorControllerParameterType.Float)]
    public string parameterName;
    private int parameterID;
    
    public EngineRange value;
    
    public override string getSummary()
    {
        return "Set a float on the target animator, based on the target engineRange";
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
        // The value is sampled once per launch, so later changes to the range are not followed
        // until the next launch.
        animator.SetFloat(parameterID, value.getProgress());
    }
}
