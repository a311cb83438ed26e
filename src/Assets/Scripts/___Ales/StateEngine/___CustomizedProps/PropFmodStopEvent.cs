/*
 * On launch, applies a stop, a cue trigger, a pause or an unpause to the instance held by a
 * PropFmodSetEvent.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class PropFmodStopEvent : PropModule {
    [ComponentPicker]
    public PropFmodSetEvent targetEvent;
    /// <summary>
    /// TriggerCue is the default mode.
    /// </summary>
    public stopmode stopMode = stopmode.TriggerCue;

    public enum stopmode
    {
        Stop, TriggerCue, Pause, Unpause
    }

    protected override void launch()
    {
        base.launch();
        // An invalid instance is only logged, and the chosen call still runs on it.
        if(!targetEvent.eventInstance.isValid())
        {
            Debug.LogError("No eventInstance", targetEvent);
        }
        switch (stopMode)
        {
            case stopmode.Stop:
                targetEvent.eventInstance.stop( FMOD.Studio.STOP_MODE.ALLOWFADEOUT );
                break;
            case stopmode.TriggerCue:
                targetEvent.eventInstance.triggerCue();
                break;
            case stopmode.Pause:
                targetEvent.eventInstance.setPaused(true);
                break;
            case stopmode.Unpause:
                targetEvent.eventInstance.setPaused( false);
                break;
            // Reached only with a value outside the four enum members.
            default:
                Debug.LogError("WTF");
                break;

        }
    }

    public override string getSummary()
    {
        return "Stop a parameter\n";
    }
}
