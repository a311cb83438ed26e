/*
 * Loads its own instance of an event at setup. On launch it sets that instance's volume from an
 * EngineRange's progress when one is assigned, or from the fixed volume otherwise.
 */
using FMODUnity;
using UnityEngine;
/// <summary>
/// Set the volume of an event
/// </summary>
public class PropFmodSetVolume : PropModule {

    [EventRef]
    public string _event;
    public FMOD.Studio.EventInstance eventInstance;

    [Header("")]
    [Range(0, 1)]
    public float volume = 1.0f;
    public EngineRange volumeRange;

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();
        eventInstance = FmodAudioManager.get().loadEvent(_event, false);
    }
    protected override void launch()
    {
        base.launch();
        eventInstance.setVolume(volumeRange == null ? volume : volumeRange.getProgress());
    }

    public override string getSummary()
    {
        return "Set the volume of an event";
    }
}
