/*
 * Sets one animator parameter when its state is entered or when it is exited, as when selects.
 * setParam picks the setter by parameterType and feeds it the single float value, converted as
 * each type needs. A trigger ignores value.
 */
using UnityEngine;

public class ChangeParameterValue : BaseStateMachine
{
    public WhenTringger when;
    [AnimatorParameterPicker(animatorParameterName = "parameterType")]
    public string parameterName;
    public AnimatorControllerParameterType parameterType = AnimatorControllerParameterType.Trigger;
    [Header(" ")]
    public float value = 0;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (this.when == WhenTringger.OnStart)
        {
            this.setParam(animator);
        }
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (this.when == WhenTringger.OnEnd)
        {
            this.setParam(animator);
        }
    }
    public void setParam(Animator animator)
    {
        switch (this.parameterType)
        {
            case AnimatorControllerParameterType.Float:
                animator.SetFloat(this.parameterName, this.value);
                break;
            case AnimatorControllerParameterType.Int:
                // Int parameters round the float to the nearest whole number, with halves going to
                // the even one, so 2.5 gives 2 and 2.6 gives 3.
                animator.SetInteger(this.parameterName, Mathf.RoundToInt(this.value));
                break;
            case AnimatorControllerParameterType.Bool:
                // Only exactly 1 sets the bool true; 0, 0.5 or 2 all set it false.
                animator.SetBool(this.parameterName, this.value == 1 ? true : false);
                break;
            case AnimatorControllerParameterType.Trigger:
                animator.SetTrigger(this.parameterName);
                break;
            default:
                break;
        }
    }
}
