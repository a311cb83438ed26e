/*
 * Enables or disables an Animator component on launch, according to isEnabled. When animatorName
 * is set, setup replaces the inspector reference with the animator found by that name.
 */
using UnityEngine;

public class PropAnimatorSetEnabled : PropModule {

    [ComponentNamePickerAttribute(typeof(Animator),true)]
    public string animatorName;
    [ComponentPickerAttribute(new System.Type[]{})]
    public Animator animator;
    
    public bool isEnabled;
    
    public override string getSummary()
    {
        return "De/active un Animator";
    }

    public override void setup()
    {
        base.setup();
        if (!string.IsNullOrEmpty(animatorName))
        {
            animator =
                PropBase.getPropBaseComponent<Animator>(this, animatorName);
        }
    }

    protected override void launch()
    {
        base.launch();

        animator.enabled = isEnabled;
    }
}
