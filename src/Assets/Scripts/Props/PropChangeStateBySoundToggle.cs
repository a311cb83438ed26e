/*
 * The condition is the on/off setting of the chosen audio channel, music or sound, read from the
 * FMOD audio manager.
 */
using UnityEngine;

public class PropChangeStateBySoundToggle : PropChangeStateByCondition 
{
    public PropToggleSound.type soundType;

    public PropChangeStateBySoundToggle() { }
    public override string getSummary() { return "appelle une state si le son est actif ou pas"; }
    protected override bool conditionValid()
    {
        switch (soundType)
        {
            case PropToggleSound.type.music:
                if (FmodAudioManager.get().isMusicOn()) return true;
                break;
            case PropToggleSound.type.sound:
                if (FmodAudioManager.get().isSoundOn()) return true;
                break;
        }
        // Any other soundType value, or a channel that is off, counts as false.
        return false;
    }
}
