/// <summary>
/// Plays, pauses or stops one AudioSourceController when launched. When controlerName is set, the
/// controller is fetched by that name through PropBase.getPropBaseComponent, replacing the
/// inspector reference; otherwise the assigned controller is used. Any other setup value does
/// nothing.
/// </summary>
public class PropAudioSourceControllerSetup : PropModule
{
	[ComponentNamePicker(typeof(AudioSourceController), true)]
	public string controlerName;

	public AudioSourceController controller;

	public eAudioSourceControllerSetup controllerSetup;

	public override string getSummary()
	{
		return "Lance/Stop une AudioSource via un AudioSourceController";
	}

	protected override void launch()
	{
		base.launch();
		if (!string.IsNullOrEmpty(controlerName))
		{
			controller = PropBase.getPropBaseComponent<AudioSourceController>(this, controlerName);
		}
		switch (controllerSetup)
		{
		case eAudioSourceControllerSetup.Play:
			controller.play();
			break;
		case eAudioSourceControllerSetup.Pause:
			controller.pause();
			break;
		case eAudioSourceControllerSetup.Stop:
			controller.stop();
			break;
		}
	}
}
