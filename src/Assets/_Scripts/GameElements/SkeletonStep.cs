/*
 * Plays a footstep sound and two phone sounds through the game's FMOD audio manager. Start loads
 * one event instance per sound. Each public play call does nothing while active is false.
 * Otherwise it reloads that instance, starts it, and then reapplies the global sound setting to
 * all three instances.
 */
using UnityEngine;

public class SkeletonStep : MonoBehaviour {

    FMOD.Studio.EventInstance step;

    [FMODUnity.EventRef]
    public string _event = "event:/FX/Common/Footstep_man";

	[FMODUnity.EventRef]
	public string _phoneHangUp = "event:/FX/Chapters/Direction/Phone_hang-up";
	FMOD.Studio.EventInstance hangup;

	[FMODUnity.EventRef]
	public string _phoneUnhook = "event:/FX/Chapters/Direction/Phone_hang-up";
	FMOD.Studio.EventInstance unhook;

    public bool active = true;

    void Start()
    {
        step = FmodAudioManager.get().loadEvent(this._event,false);
        hangup = FmodAudioManager.get().loadEvent(this._phoneHangUp,false);
        unhook = FmodAudioManager.get().loadEvent(this._phoneUnhook, false);
    }
    void reload(ref FMOD.Studio.EventInstance instance, string path)
    {
        instance = FmodAudioManager.get().reloadEvent(path);
    }
    public void StepNoise()
    {
        if(this.active == false)
        {
            return;
        }
        // Reloading before each start takes a fresh instance from the manager rather than
        // restarting the one loaded in Start.
        this.reload(ref this.step, this._event);
        this.step.start();
        this.OnSoundChange();
    }
	public void HangUp()
	{
        if (this.active == false)
        {
            return;
        }
        this.reload(ref this.hangup, this._phoneHangUp);
        this.hangup.start();

        this.OnSoundChange();
    }
	public void Unhook()
	{
        if (this.active == false)
        {
            return;
        }
        this.reload(ref this.unhook, this._phoneUnhook);
        this.unhook.start();
        this.OnSoundChange();
    }
    public void OnSoundChange()
    {
        // Volume is all or nothing: 1 when the manager reports sound on, otherwise 0. It is
        // applied to all three instances, not only the one just started.
        float volume = FmodAudioManager.get().isSoundOn() ? 1 : 0;
        this.step.setVolume(volume);
        this.hangup.setVolume(volume);
        this.unhook.setVolume(volume);
    }
}
