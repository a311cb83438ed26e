/*
 * When launched, plays every assigned clip at once, each on its own source in the chosen channel;
 * null entries are logged with their index and skipped.
 */
using UnityEngine;

public class PropAudioClipsPlay : PropModule
{
	public eAudioType audioType;

	public AudioClip[] audioClips = new AudioClip[0];

	public override string getSummary()
	{
		return "Joue plusieurs AudioClip spontané (non contrôlable)";
	}

	protected override void launch()
	{
		base.launch();
		for (int i = 0; i < audioClips.Length; i++)
		{
			if (audioClips[i] == null)
			{
				Debug.LogWarning("Missing AudioClip ref at index " + i + " on " + name, base.gameObject);
			}
			else
			{
				AudioManager.playAudioClip(audioClips[i], audioType);
			}
		}
	}
}
