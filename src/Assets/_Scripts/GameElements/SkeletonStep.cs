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
    void reload(FMOD.Studio.EventInstance instance)
    {
        instance = FmodAudioManager.get().reloadEvent(this._event);
    }
    public void StepNoise()
    {
        if(this.active == false)
        {
            return;
        }
        this.reload(this.step);
        this.step.start();
        this.OnSoundChange();
    }
	public void HangUp()
	{
        if (this.active == false)
        {
            return;
        }
        this.reload(this.hangup);
        this.hangup.start();

        this.OnSoundChange();
    }
	public void Unhook()
	{
        if (this.active == false)
        {
            return;
        }
        this.reload(this.unhook);
        this.unhook.start();
        this.OnSoundChange();
    }
    public void OnSoundChange()
    {
        this.step.setVolume(FmodAudioManager.get().isSoundOn() ? 1 : 0);
    }
}
