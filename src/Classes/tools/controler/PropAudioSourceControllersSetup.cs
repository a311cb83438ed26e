/// <summary>
/// Applies one Play, Pause or Stop command to every controller in the array, in array order, when
/// launched; an empty array or any other setup value does nothing.
/// </summary>
public class PropAudioSourceControllersSetup : PropModule
{
	public eAudioSourceControllerSetup controllerSetup;

	public AudioSourceController[] controllers = new AudioSourceController[0];

	public override string getSummary()
	{
		return "Lance/Stop une AudioSource via un AudioSourceController";
	}

	protected override void launch()
	{
		base.launch();
		switch (controllerSetup)
		{
		case eAudioSourceControllerSetup.Play:
			for (int j = 0; j < controllers.Length; j++)
			{
				controllers[j].play();
			}
			break;
		case eAudioSourceControllerSetup.Pause:
			for (int k = 0; k < controllers.Length; k++)
			{
				controllers[k].pause();
			}
			break;
		case eAudioSourceControllerSetup.Stop:
			{
				for (int i = 0; i < controllers.Length; i++)
				{
					controllers[i].stop();
				}
				break;
			}
		}
	}
}
