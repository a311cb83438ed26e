/*
 * Plays the particle effects of a chosen emotion on the animator's object. On the first enter it
 * finds the child named fx_emot_ plus the type name and caches every particle system under that
 * child. It then starts those systems and sets their loop flag, either on enter or on exit as When
 * selects.
 */
using UnityEngine;

public class TriggerZigouigoui : StateMachineBehaviour
{
    // ----------------------------------------------------------------------
    public enum ZigouigouiType
    {
        None,
        anger,
        glee,
        idea,
        sad,
        sick,
        sleep,
        star,
        stress,
        what,
        wow
    };
    // ----------------------------------------------------------------------
    public WhenTringger When;
    public ZigouigouiType type;
    public bool looping;
    // ----------------------------------------------------------------------
    ParticleSystem[] TargetZigouigouis;
    ParticleSystem.MainModule main;
    // ----------------------------------------------------------------------
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(this.TargetZigouigouis == null )
        {
            // The lookup is cached only once, so a later change to type does not pick a new child.
            this.TargetZigouigouis = animator.transform.Find( "fx_emot_" + this.type.ToString() ).GetComponentsInChildren<ParticleSystem>();
        }
        
        if (this.When == WhenTringger.OnStart)
        {
            foreach(ParticleSystem tz in this.TargetZigouigouis)
            {
                tz.Play();
                // main is a struct handle into the particle system, so setting loop on this copy
                // still changes that system.
                this.main = tz.main;
                this.main.loop = looping; 
            }
        }
    }
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (this.When == WhenTringger.OnEnd)
        {
            foreach (ParticleSystem tz in this.TargetZigouigouis)
            {

                tz.Play();
                this.main = tz.main;
                this.main.loop = looping;
            }
        }
        else
        {
            // For any When other than OnEnd, leaving the state stops the effects, so they last
            // only as long as the state.
            foreach (ParticleSystem tz in this.TargetZigouigouis)
            {
                tz.Stop();
            }
        }
    }


}
