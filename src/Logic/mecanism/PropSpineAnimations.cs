/*
 * Plays the listed Spine animations one after another on track 0, chaining each from the previous
 * entry's Complete event, and completes when the last one first finishes.
 */
using Spine;
using Spine.Unity;
using UnityEngine;

public class PropSpineAnimations : PropModule{
    public SkeletonAnimation skeletonAnimation;
    TrackEntry trackEntry;

    [SpineAnimation(dataField = "skeletonAnimation")]
    public string[] animationsName;
    public bool loopAnimation;

    bool checkAnimation;
    int currentEntryIndex = 0;

    public override string getSummary() {
        return "Joue une animation à partir d'un SpineAnimation";
    }

    protected override void launch() {
        base.launch();
        currentEntryIndex = 0;
        checkAnimation = false;

        trackEntry = skeletonAnimation.AnimationState.SetAnimation(0, animationsName[0], loopAnimation);
        trackEntry.Complete += TrackEntry_Complete;
    }
    void TrackEntry_Complete(TrackEntry trackEntry) {
        // Each completion moves to the next name; once past the end, the module is done.
        currentEntryIndex++;

        if (currentEntryIndex >= animationsName.Length) {
            checkAnimation = true;
        }
        else {
            // Entries started here play once except the last, which takes loopAnimation. With
            // three names and looping on, index 2 loops and Spine's Complete at the end of its
            // first loop finishes the module.
            this.trackEntry = skeletonAnimation.AnimationState.SetAnimation(0, animationsName[currentEntryIndex], (currentEntryIndex == animationsName.Length - 1) ? loopAnimation : false);
            this.trackEntry.Complete += TrackEntry_Complete;
        }
    }
    protected override bool check() {
        return checkAnimation;
    }
}
