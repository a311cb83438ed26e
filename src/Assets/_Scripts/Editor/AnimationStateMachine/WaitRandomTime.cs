/*
 * Fires a trigger after a random wait. Entering the state draws a time between timeInterval.x and
 * timeInterval.y seconds, and each update counts it down by GameTime.deltaTime.
 */
using UnityEngine;
using UnityEngine.Animations;

public class WaitRandomTime : BaseStateMachine
{

    [AnimatorParameterPicker(animatorMemberName = "animator")]
    public string parameterName;
    public Vector2 timeInterval = new Vector2(1f, 2f);
    private float timer;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        this.timer = Random.Range(this.timeInterval.x, this.timeInterval.y);
    }
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex, controller);
        this.timer -= GameTime.deltaTime;
        if (this.timer <= 0f)
        {
            animator.SetTrigger(this.parameterName);
            // Pushing the timer far ahead makes the trigger fire only once per state visit.
            this.timer = 10000f;
        }
    }
}
