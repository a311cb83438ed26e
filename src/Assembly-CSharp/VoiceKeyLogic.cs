/*
 * Key logic that, on a "press" event, hands itself to the scene's VoiceLogic, which reads its
 * letter.
 */
using UnityEngine;

public class VoiceKeyLogic : MachineLogic
{
	private VoiceLogic _voice;

	public string letter;

	public override void launch()
	{
		base.launch();
		_voice = Object.FindObjectOfType<VoiceLogic>();
	}

	public override void eventSolving(string eventId)
	{
		base.eventSolving(eventId);
		if (eventId == "press")
		{
			_voice.pressed(this);
		}
	}
}
