/*
 * Waits until an Animator's current state on the chosen layer has the name animName, or until it
 * no longer has that name when needToBeInState is false.
 */
using UnityEngine;

public class PropCheckAnimatorState : PropModule 
{
    public Animator animator;
    [AnimatorClipPicker(animatorMemberName = "animator")] public string animName;
    public int _layer;
    public bool needToBeInState = true;

    public PropCheckAnimatorState() { }
    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        // Checks the layer index once against the Animator's layer count. An out-of-range layer is
        // only logged here.
        if (_layer < 0 || _layer >= animator.layerCount) Debug.LogError("Incorect layer for <b>PropCheckAnimatorState</b> in " + name, this);
    }
    protected override bool check()
    {
        AnimatorStateInfo s = animator.GetCurrentAnimatorStateInfo(_layer);
        // IsName matches the state's name as held by the Animator, not a clip asset.
        if (needToBeInState) return s.IsName(animName);
        else return !s.IsName(animName);
    }
    public override string getSummary() { return "wait for target state to be active"; }
}
