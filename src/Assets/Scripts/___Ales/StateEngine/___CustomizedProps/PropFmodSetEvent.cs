/*
 * Owns one FMOD event instance loaded through FmodAudioManager and applies one action to it on
 * launch. Other props, such as the parameter and stop modules, reach the instance through its
 * public field. check can hold the state machine while the instance's playback state matches any
 * listed state.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.Scripting;

public class PropFmodSetEvent : PropModule {
    [EventRef]
    public string _event;
    public FMOD.Studio.EventInstance eventInstance;
    public bool dontDestroyOnLoad;

    public FMOD.Studio.PLAYBACK_STATE[] waitIfStateIs;
    public eventAction action = eventAction.Reload;
    [HideInInspector]
    public float volume = 1.0f;
    public enum eventAction
    {
        Play, Stop, triggerCue, Pause, Unpause, Release, Reload
    }

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();
        // Loaded once engine setup is complete, passing the dontDestroyOnLoad flag to the manager.
        eventInstance = FmodAudioManager.get().loadEvent(_event, dontDestroyOnLoad);
    }

    private void reload()
    {
        eventInstance = FmodAudioManager.get().reloadEvent(_event);
    }
    protected override void launch()
    {
        base.launch();
        switch (action)
        {
            case eventAction.Play:
                eventInstance.start();
                
                break;
            case eventAction.Stop:
                eventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                break;
            case eventAction.triggerCue:
                eventInstance.triggerCue();
                break;
            case eventAction.Pause:
                eventInstance.setPaused(true);
                break;
            case eventAction.Unpause:
                eventInstance.setPaused(false);
                break;
            case eventAction.Release:
                eventInstance.release();
                break;
            // Reload is the default action. It replaces the instance with a fresh one from the
            // manager before starting it, so props that cached the old instance must fetch it
            // again, as PropFmodEventSetParameter does.
            case eventAction.Reload:
                reload();
                eventInstance.start();
                break;
            default:
                break;
        }
    }

    protected override bool check()
    {
        // An empty list lets the module finish at once.
        if (waitIfStateIs.Length == 0)
            return true;

        FMOD.Studio.PLAYBACK_STATE t_state = 0;

        eventInstance.getPlaybackState(out t_state);

        // For example, listing PLAYING keeps the module waiting until the event is no longer
        // playing.
        for (int i = 0; i < waitIfStateIs.Length; i++)
        {
            if (t_state == waitIfStateIs[i]) return false;
        }

        return true;
    }

    public override string getSummary()
    {
        return "Set a sound event";
    }
}
