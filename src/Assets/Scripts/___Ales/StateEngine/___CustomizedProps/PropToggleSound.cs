/*
 * On launch, flips the music or sound setting in FmodAudioManager, so two launches of the same
 * type return to the starting setting.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

////// <summary>
/// Toggle from muted to unmuted or vise versa on FMOD.
/// </summary>
public class PropToggleSound : PropModule {

    public enum type
    {
        music, sound
    }
    public type _type;

    protected override void launch()
    {
        base.launch();
        // Unlike PropSoundMute, the result depends on the current setting, not on a field of this
        // module.
        switch (_type)
        {
            case type.music:
                FmodAudioManager.get().toggleMusic();
                break;
            case type.sound:
                FmodAudioManager.get().toggleSound();
                break;
            default:
                break;
        }
    }

    public override string getSummary()
    {
        return "toggle the sound";
    }
}
