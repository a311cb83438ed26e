/*
 * Plays its clip through AudioManager when launched, or logs a warning naming this object when
 * none is assigned.
 */
using UnityEngine;

public class PropAudioClipPlay : PropModule
{
	public AudioClip audioClip;

	public eAudioType audioType = eAudioType.Sfx;

	public override string getSummary()
	{
		return "Joue un AudioClip spontané (non contrôlable)";
	}

	protected override void launch()
	{
		base.launch();
		if (audioClip == null)
		{
			Debug.LogWarning("Missing AudioClip ref on " + name, base.gameObject);
		}
		else
		{
			AudioManager.playAudioClip(audioClip, audioType);
		}
	}
}
