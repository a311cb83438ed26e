/*
 * On launch, sets music or sound on or off in FmodAudioManager, according to the chosen type.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

////// <summary>
/// Sets enabled, or disabled Fmod.
/// </summary>
public class PropSoundMute : PropModule {

    public enum type
    {
        music, sound
    }
    public type _type;
    public bool mute = true;

    protected override void launch()
    {
        base.launch();
        switch (_type)
        {
            case type.music:
                // The manager takes an enabled flag, so mute is inverted: mute set to true
                // switches the music off.
                FmodAudioManager.get().setMusic(!mute);
                break;
            case type.sound:
                FmodAudioManager.get().setSound(!mute);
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
