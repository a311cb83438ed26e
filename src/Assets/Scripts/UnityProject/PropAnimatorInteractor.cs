/*
 * Makes an animator follow an EngineRange input. The aim is the input's current progress and the
 * speed is fixed at 1000. Each launch sets the player's neverEnd flag. When inputName is set, the
 * input is resolved by that name once at engine setup, replacing any inspector reference.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Events;
using UnityEngine.UI;


public class PropAnimatorInteractor : PropAnimator
{
    [ComponentNamePickerAttribute(typeof(EngineRange),true)]
    public string inputName;
    public EngineRange input;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        if (!string.IsNullOrEmpty(inputName))
        {
            input = PropBase.getPropBaseComponent<EngineRange>(this, inputName);
        }
    }

    protected override void launch()
    {
        base.launch();
        // This is set after the base launch, on every launch, so it applies to the player that
        // launch just started.
        _player.neverEnd = true;
    }
    
    public override float getStartValue()
    {
        // With startAtCurrent, playback starts at the input's present progress; otherwise it
        // starts at 0.
        if (startAtCurrent)
            return input.getProgress();
        
        return 0;
    }

    public override float getAimValue()
    {
        return input.getProgress();
    }
    
    public override float getSpeed()
    {
        return 1000;
    }

    public override string toString()
    {
        info = base.toString();
        info += "\n (interactor info)";

        if (input != null)
        {
            info += "\n input name ? " + input.name;
            info += "\n input progress ? " + input.getProgress();
        }
        else
        {
            info += "\n no input";
        }

        return info;
    }
}
