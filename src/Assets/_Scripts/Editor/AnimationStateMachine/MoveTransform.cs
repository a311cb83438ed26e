/*
 * Moves the animator's object toward a target point while its state runs, then fires a trigger on
 * arrival. OnStateEnter fixes the target, and OnStateUpdate steps toward it each frame using
 * GameTime and an optional speed parameter. The moving flag ties the two together: it blocks
 * re-targeting while a move is in progress, and it is cleared on arrival or on exit.
 */
using UnityEngine;

public class MoveTransform : BaseStateMachine
{
    [AnimatorParameterPicker(animatorMemberName = "animator")]
    public string parameterName;
    [AnimatorParameterPicker(animatorMemberName = "animator", type = AnimatorControllerParameterType.Float)]
    public string speedMultiplier;

    public bool relativeDistance = true;
    public Vector2 distanceToMove = new Vector2(-1.3f, 0f);
    public float speed = 1.38f;
    public bool goInLookDirection = true;

    private Vector3 originalPos = Vector3.zero;
    private Vector3 targetWorldPos = Vector3.zero;

    private bool moving = false;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!moving)
        {
            Vector3 tempScale = goInLookDirection ? animator.transform.localScale : Vector3.one;
            originalPos = animator.transform.position;
            if (relativeDistance)
            {
                // With goInLookDirection set, the offset is mirrored by the current scale. With a
                // scale x of -1, the default offset (-1.3, 0) moves the object 1.3 units right
                // instead of left.
                targetWorldPos = originalPos + new Vector3(distanceToMove.x * tempScale.x, distanceToMove.y * tempScale.y, 0f);
            }
            else
            {
                // An absolute target takes distanceToMove as a world position with z 0.
                targetWorldPos = distanceToMove;
            }
            moving = true;
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (!moving)
            return;
        // An empty speedMultiplier name means a multiplier of 1; otherwise the named float
        // parameter scales speed.
        float mspeedMultiplier = string.IsNullOrEmpty(speedMultiplier) ? 1 : animator.GetFloat(speedMultiplier);
        animator.transform.position = Vector3.MoveTowards(animator.transform.position, targetWorldPos, GameTime.deltaTime * speed * mspeedMultiplier);

        // Snapping within 0.1 units makes the trigger fire once, and clearing moving stops any
        // further steps.
        if (Vector3.Distance(animator.transform.position, targetWorldPos) < 0.1f)
        {
            animator.transform.position = targetWorldPos;
            moving = false;
            animator.SetTrigger(this.parameterName);
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        moving = false;
    }
}
