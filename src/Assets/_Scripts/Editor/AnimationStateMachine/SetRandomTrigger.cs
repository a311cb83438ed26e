/*
 * Fires one trigger picked at random from the triggers list, either on state enter or on state
 * exit as When selects. The RandomItem list extension does the picking.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetRandomTrigger : BaseStateMachine
{
    public List<string> triggers = new List<string>();
    public WhenTringger When;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (this.When == WhenTringger.OnStart)
        {
            animator.SetTrigger(triggers.RandomItem());
        }
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (this.When == WhenTringger.OnEnd)
        {
            animator.SetTrigger(triggers.RandomItem());
        }
    }


}
