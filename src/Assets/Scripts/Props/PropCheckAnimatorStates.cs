/*
 * Waits on the current states of several Animators on layer 0, combined as OR (any one matches) or
 * AND (all match).
 */
using UnityEngine;

public class PropCheckAnimatorStates : PropModule 
{
    [System.Serializable]
    public struct AnimatorState
    {
        public Animator animator;
        [AnimatorClipPicker(animatorMemberName = "animator")]public string animName;
    }

    //--------------------------------------------
    public enum Type 
    {
        OR,
        AND
    }

    public Type type;
    public AnimatorState[] states;

    public PropCheckAnimatorStates() { }
    protected override bool check()
    {
        int length = states.Length;
        AnimatorStateInfo s;
        foreach (AnimatorState a in states)
        {
            s = a.animator.GetCurrentAnimatorStateInfo(0);
            // AND stops at the first mismatch, and OR stops at the first match. Otherwise the loop
            // has to visit every entry.
            if (!s.IsName(a.animName) && type == Type.AND) return false;
            if (s.IsName(a.animName) && type == Type.OR) return true;
        }
        // With no entries, or after a full loop, AND gives true and OR gives false.
        if (type == Type.AND) return true;
        return false;
    }
    public override string getSummary() { return "wait for target states to be active"; }
}
