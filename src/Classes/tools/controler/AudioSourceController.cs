using UnityEngine;

public enum eAudioSourceControllerSetup
{
	Play,
	Pause,
	Stop
}

/// <summary>
/// Controls the AudioSource of its object: play (resumes it when paused), pause, stop.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioSourceController : MonoBehaviour
{
	public AudioSource audioSource;

	void Awake()
	{
		if (audioSource == null) audioSource = GetComponent<AudioSource>();
	}

	public void play()
	{
		// A paused source resumes where it stopped instead of restarting.
		if (audioSource.isPaused()) audioSource.UnPause();
		else audioSource.Play();
	}

	public void pause()
	{
		audioSource.Pause();
	}

	public void stop()
	{
		audioSource.Stop();
	}
}
