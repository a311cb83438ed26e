/*
 * On launch, calls FmodAudioManager's KillAllSounds.
 */
using FMODUnity;
using UnityEngine;

/// <summary>
/// Kill all sounds
/// </summary>
public class PropKillFmod : PropModule {

    protected override void launch()
    {
        base.launch();
        FmodAudioManager.get().KillAllSounds();
    }

    public override string getSummary()
    {
        return "kill all fmod events";
    }
}
