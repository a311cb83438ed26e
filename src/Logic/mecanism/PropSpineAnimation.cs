/*
 * Plays one Spine animation on track 0 of the given skeleton and completes when it finishes, or at
 * once if it loops.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class PropSpineAnimation : PropModule{
    public SkeletonAnimation skeletonAnimation;
    TrackEntry trackEntry;

    [SpineAnimation(dataField = "skeletonAnimation")]
    public string animationName;
    public bool loopAnimation;

    bool checkAnimation;

    public override string getSummary() {
        return "Joue une animation à partir d'un SpineAnimation";
    }

    protected override void launch() {
        base.launch();
        
        trackEntry = skeletonAnimation.AnimationState.SetAnimation(0, animationName, loopAnimation);

        if (!loopAnimation) {
            checkAnimation = false;
            // The handler sits on the entry created by this launch; looping animations are never
            // awaited.
            trackEntry.Complete += TrackEntry_Complete;
        }
        else {
            checkAnimation = true;
        }
    }
    void TrackEntry_Complete(TrackEntry trackEntry) {
        checkAnimation = true;
    }
    protected override bool check() {
        return checkAnimation;
    }
}
