/*
 * Changes the X local scale of the animator's object once, either on state enter or on state exit
 * as when selects. doFlip either negates the current X scale or forces it to -1 or 1.
 */
using UnityEngine;

public class FlipTransform : StateMachineBehaviour
{
    public enum whatToDo
    {
        Flip,
        SetToNegative_1,
        SetTo_1
    }

    public WhenTringger when;
	public whatToDo what;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(this.when != WhenTringger.OnStart)
        {
            return;
        }
        this.doFlip(animator.transform);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(this.when != WhenTringger.OnEnd)
        {
            return;
        }
        this.doFlip(animator.transform);
    }

    public void doFlip(Transform transform)
    {
        switch (this.what)
        {
            case whatToDo.Flip:
                // Flip negates whatever value is there, so 0.8 becomes -0.8 and a second flip
                // restores it. The other two cases set a magnitude of exactly 1, discarding any
                // other scale.
                transform.setLocalScale(TransformExtensions.eScaleAxis.XAxis, transform.localScale.x * -1);
                break;
            case whatToDo.SetToNegative_1:
				transform.setLocalScale(TransformExtensions.eScaleAxis.XAxis, -1);
                break;
            case whatToDo.SetTo_1:
				transform.setLocalScale(TransformExtensions.eScaleAxis.XAxis, 1);
                break;
            default:
                break;
        }
    }
}
