/*
 * A lazily found or created singleton survives scene loads and plays fire-and-forget clips on
 * AudioSources held by a child channel named after the eAudioType. Each play reuses a non-playing
 * source on that channel or adds one, so the pool grows to the peak number of simultaneous clips.
 */
using UnityEngine;

public enum eAudioType
{
	Sfx
}

/// <summary>
/// Plays spontaneous (non controllable) AudioClips, each on a free AudioSource of the channel of its type.
/// </summary>
public class AudioManager : MonoBehaviour
{
	protected static AudioManager instance;

	public static void playAudioClip(AudioClip audioClip, eAudioType audioType)
	{
		AudioSource source = get().getFreeSource(audioType);
		source.clip = audioClip;
		source.Play();
		Log.logc("system", "AudioManager | play <b>" + audioClip.name + "</b> on " + audioType);
	}

	AudioSource getFreeSource(eAudioType audioType)
	{
		// The channel child is created on first use of its type.
		Transform channel = transform.Find(audioType.ToString());
		if (channel == null)
		{
			channel = new GameObject(audioType.ToString()).transform;
			channel.SetParent(transform);
		}
		foreach (AudioSource source in channel.GetComponents<AudioSource>())
		{
			if (!source.isPlaying) return source;
		}
		AudioSource added = channel.gameObject.AddComponent<AudioSource>();
		added.playOnAwake = false;
		return added;
	}

	public static AudioManager get()
	{
		if (instance == null)
		{
			// An AudioManager already in the scene is reused before a new object is made, and
			// either one is kept across scene loads.
			instance = Object.FindObjectOfType<AudioManager>();
			if (instance == null)
			{
				instance = new GameObject("(AudioManager)").AddComponent<AudioManager>();
			}
			DontDestroyOnLoad(instance.gameObject);
		}
		return instance;
	}
}
