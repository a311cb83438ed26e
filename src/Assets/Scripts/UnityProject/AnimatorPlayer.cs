using System;
using UnityEngine;

/// <summary>
/// Plays the clip of a PropAnimator by hand : holds the animator still and moves the clip's normalized time
/// from the owner's start value toward its aim, at the owner's speed, then tells the end.
/// </summary>
public class AnimatorPlayer
{
    protected PropAnimator owner;
    protected AnimationClip clip;
    protected float time;
    protected bool playing;
    protected bool ended;
    protected bool launched;

    // the end is never reached (the time follows its aim for ever)
    public bool neverEnd;
    public Action onAnimEnd;

    public AnimatorPlayer(PropAnimator owner)
    {
        this.owner = owner;
    }

    public void setup()
    {
        clip = null;
        // Without an animator or controller, clip stays null and next() then treats the length as
        // 1.
        if (owner.animator == null || owner.animator.runtimeAnimatorController == null) return;

        foreach (AnimationClip c in owner.animator.runtimeAnimatorController.animationClips)
        {
            // If several clips share the name, the last one listed wins.
            if (c.name == owner.animName) clip = c;
        }
        if (clip == null) Debug.LogWarning("<AnimatorPlayer> no clip " + owner.animName + " in the animator of " + owner.name, owner);
    }

    public void launch()
    {
        time = owner.getStartValue();
        ended = false;
        playing = launched = true;
        // Speed 0 stops the animator from advancing on its own; the time is only moved by apply()
        // each frame.
        if (owner.animator != null) owner.animator.speed = 0;
        apply();
    }

    public void next()
    {
        if (!playing) return;

        float aim = owner.getAimValue();
        // Dividing by the clip length makes the speed count in clip seconds: a 2 s clip at speed 1
        // moves the ratio by 0.5 per second.
        float length = clip != null && clip.length > 0 ? clip.length : 1;
        // MoveTowards goes either way toward the aim and returns the aim itself once within one
        // step, so the exact compare below can hold.
        time = Mathf.MoveTowards(time, aim, GameTime.deltaTime * owner.getSpeed() / length);
        apply();

        // With neverEnd the time keeps following a moving aim and onAnimEnd never fires.
        if (time == aim && !neverEnd)
        {
            ended = true;
            playing = false;
            if (onAnimEnd != null) onAnimEnd();
        }
    }

    public bool isDone()
    {
        return ended && !neverEnd;
    }

    // the current ratio : the player's own once launched, else where the animator stands in the clip
    public float getTimeRatio()
    {
        // Before the first launch, read the animator's own state: a looping clip wraps
        // normalizedTime (2.3 gives 0.3), others clamp to 0..1.
        if (!launched && owner.animator != null && owner.animator.runtimeAnimatorController != null)
        {
            AnimatorStateInfo s = owner.animator.GetCurrentAnimatorStateInfo(0);
            if (s.IsName(owner.animName)) return isClipLooping() ? Mathf.Repeat(s.normalizedTime, 1) : Mathf.Clamp01(s.normalizedTime);
        }
        return time;
    }

    public void setAtTime(float ratio)
    {
        time = ratio;
        apply();
    }

    public bool isClipLooping()
    {
        return clip != null && clip.isLooping;
    }

    public void stop()
    {
        playing = false;
    }

    public void playNone()
    {
        if (owner.animator != null) owner.animator.Play("None");
    }

    protected void apply()
    {
        // Layer -1 plays the first state of that name found in any layer, at the normalized time.
        if (owner.animator != null) owner.animator.Play(owner.animName, -1, time);
    }

    public string toString()
    {
        return "player : " + owner.animName + " at " + time + (playing ? " (playing)" : "") + (ended ? " (ended)" : "") + (neverEnd ? " (never ends)" : "")
            + (clip != null ? " , clip length " + clip.length + (clip.isLooping ? " looping" : "") : " , no clip");
    }
}
