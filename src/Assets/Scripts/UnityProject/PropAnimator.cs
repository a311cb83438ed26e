/*
 * Drives a Unity Animator clip through an AnimatorPlayer as a timeline module. build resolves the
 * animator by name and creates the player, handing it this module. engineSetupOnce sets the player
 * up, launch starts it, and updateModule advances it each update while an animator is present.
 * Subclasses override the start, aim, end and speed getters to change where playback begins and
 * stops. When the player raises onAnimEnd, eventAtEnd places the clip at the end value and then
 * relaunches a looping clip or stops any other.
 */
using UnityEngine;
using UnityEngine.Events;

public class PropAnimator : PropModule
{
    [ComponentNamePickerAttribute(typeof(Animator), true)]
    public string animatorName;
    public Animator animator;

    protected AnimatorPlayer _player;

    public float absoluteSpeed = 1;
    public EngineRange speedModulator;
    
    [AnimatorClipPicker(animatorMemberName = "animator")]
    public string animName;
    public bool startAtCurrent;
    
    public bool playNoneAtEnd;
    
    protected override void build()
    {
        base.build();

        // A named animator replaces any Animator assigned in the inspector. If the lookup fails,
        // the field becomes null and updateModule stops advancing the player.
        if (!string.IsNullOrEmpty(animatorName))
        {
            animator = PropBase.getPropBaseComponent<Animator>(this, animatorName);
            if (animator == null)
            {
                Debug.LogWarning("couldn't find animator of name " + animatorName + " on " + propParent.name, gameObject);
            }
        }
        // The player must exist before engineSetupOnce calls setup on it, so build has to run
        // first.
        _player = new AnimatorPlayer(this);

        _player.onAnimEnd += eventAtEnd;
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        _player.setup();
    }

    public override string getSummary()
    {
        return "permet de manipuler un animator";
    }

    protected override void launch()
    {
        base.launch();
        _player.launch();
    }

    protected override bool check()
    {
        // With no player, as before build has run, the module counts as finished instead of
        // blocking the timeline.
        if (_player == null) return true;

        if (_player.isDone()) return true;
        return false;
    }

    protected override void updateModule()
    {
        base.updateModule();
        // Without an animator there is nothing to drive, so the player is not stepped.
        if (animator == null) return;
        _player.next();
    }

    public virtual float getSpeed()
    {
        // Example: absoluteSpeed 2 with a modulator at progress 0.25 gives 0.5. Without a
        // modulator, the raw speed is used.
        if (speedModulator != null)
        {
            return absoluteSpeed * speedModulator.getProgress();
        }

        return absoluteSpeed;
    }

    public virtual float getStartValue()
    {
        float start = 0;
        // With startAtCurrent, a relaunch resumes from the clip's present time ratio instead of 0.
        if (startAtCurrent)
            start = _player.getTimeRatio();

        return start;
    }

    public virtual float getAimValue()
    {        
        return 1;
    }

    public virtual float getEndValue()
    {
        return 1;
    }

    protected virtual void eventAtEnd()
    {
        // The clip is placed exactly at the end value before deciding whether to loop.
        _player.setAtTime(getEndValue());
        if (_player.isClipLooping())
        {
            // Looping goes through this module's own launch, so the base launch runs again as well
            // as the player's.
            launch();
        }
        else
        {
            _player.stop();
            if(playNoneAtEnd)
                _player.playNone();
        }
    }

    public override void stop()
    {
        base.stop();
        _player.stop();
    }

    public AnimatorPlayer getPlayer()
    {
        return _player;
    }
    
    public override string toString()
    {
        info = base.toString();
        if (_player != null)
        {
            info += "\n start : " +getStartValue()+ " , aim : "+getAimValue() + " , end : " + getEndValue() + " , speed : " + absoluteSpeed;
            info += "\n speed : " + getSpeed();
            info += "\n" + _player.toString();
        }
        else
        {
            info+="\n no player !?";
        }

        return info;
    }

    public float getCurrentTimeRatio()
    {
        return _player.getTimeRatio();
    }

    /// <summary>
    /// Returns the same time ratio as getCurrentTimeRatio.
    /// </summary>
    public float getRange()
    {
        return getCurrentTimeRatio();
    }
}
