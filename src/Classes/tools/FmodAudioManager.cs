/*
 * Caches FMOD event instances by path in two parallel lists, where a path and its instance share
 * an index. A protected pair of lists keeps instances that survive ClearSounds, while
 * KillAllSounds stops and forgets everything. Music and SFX on/off are stored in PlayerPrefs
 * ("music_on", "sound_on", with 1 meaning on) and applied as bus volume 0 or 1. get() finds or
 * creates the single instance, keeps it across scene loads and reapplies the saved settings.
 */
using System;
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class FmodAudioManager : EngineObject
{
	public Action OnSoundChange;

	public List<EventInstance> loadedEvents = new List<EventInstance>();

	public List<EventInstance> protectedEvents = new List<EventInstance>();

	public List<string> loadedPaths = new List<string>();

	public List<string> protectedPaths = new List<string>();

	protected static FmodAudioManager instance;

	/// <summary>
	/// This returns the first instance cached for the path. Only a newly created instance is
	/// protected when dontDestroyOnLoad is set, so an already-loaded path stays unprotected.
	/// </summary>
	public EventInstance loadEvent(string path, bool dontDestroyOnLoad = false)
	{
		for (int i = 0; i < loadedPaths.Count; i++)
		{
			if (loadedPaths[i] == path)
			{
				return loadedEvents[i];
			}
		}
		EventInstance eventInstance = RuntimeManager.CreateInstance(path);
		loadedEvents.Add(eventInstance);
		loadedPaths.Add(path);
		if (dontDestroyOnLoad)
		{
			protectedEvents.Add(eventInstance);
			protectedPaths.Add(path);
		}
		return eventInstance;
	}

	/// <summary>
	/// This reuses the first cached instance for the path that is not playing. Otherwise it creates
	/// and caches another unprotected one, so a path can be cached several times.
	/// </summary>
	public EventInstance reloadEvent(string path)
	{
		PLAYBACK_STATE state = default(PLAYBACK_STATE);
		for (int i = 0; i < loadedPaths.Count; i++)
		{
			if (loadedPaths[i] == path)
			{
				loadedEvents[i].getPlaybackState(out state);
				if (state != PLAYBACK_STATE.PLAYING)
				{
					return loadedEvents[i];
				}
			}
		}
		EventInstance eventInstance = RuntimeManager.CreateInstance(path);
		loadedEvents.Add(eventInstance);
		loadedPaths.Add(path);
		return eventInstance;
	}

	public void ClearSounds()
	{
		// Unprotected instances are stopped with fade-out. The lists are then rebuilt from the
		// protected ones, so those keep playing and loadEvent still finds them.
		for (int i = 0; i < loadedEvents.Count; i++)
		{
			if (!protectedEvents.Contains(loadedEvents[i]))
			{
				loadedEvents[i].stop(STOP_MODE.ALLOWFADEOUT);
			}
		}
		loadedEvents.Clear();
		loadedPaths.Clear();
		if (protectedEvents.Count >= 0)
		{
			foreach (EventInstance protectedEvent in protectedEvents)
			{
				loadedEvents.Add(protectedEvent);
			}
			foreach (string protectedPath in protectedPaths)
			{
				loadedPaths.Add(protectedPath);
			}
		}
	}

	public void KillAllSounds()
	{
		foreach (EventInstance loadedEvent in loadedEvents)
		{
			loadedEvent.stop(STOP_MODE.ALLOWFADEOUT);
		}
		loadedEvents.Clear();
		loadedPaths.Clear();
		protectedEvents.Clear();
		protectedPaths.Clear();
	}

	protected override void updateEngine()
	{
		base.updateEngine();
	}

	public void toggleMusic()
	{
		// flag is the old state and the stored value is its opposite: music on means 0 is stored
		// and the volume set to 0.
		bool flag = isMusicOn();
		PlayerPrefs.SetInt("music_on", flag ? 0 : 1);
		Bus bus = RuntimeManager.GetBus("bus:/MUSIC");
		bus.setVolume(flag ? 0 : 1);
	}

	public void setMusic(bool state)
	{
		PlayerPrefs.SetInt("music_on", state ? 1 : 0);
		Bus bus = RuntimeManager.GetBus("bus:/MUSIC");
		bus.setVolume(state ? 1 : 0);
	}

	public bool isMusicOn()
	{
		// A missing key counts as on.
		return PlayerPrefs.GetInt("music_on", 1) == 1;
	}

	public void toggleSound()
	{
		bool flag = isSoundOn();
		PlayerPrefs.SetInt("sound_on", flag ? 0 : 1);
		Bus bus = RuntimeManager.GetBus("bus:/SFX");
		bus.setVolume(flag ? 0 : 1);
	}

	public void setSound(bool state)
	{
		PlayerPrefs.SetInt("sound_on", state ? 1 : 0);
		Bus bus = RuntimeManager.GetBus("bus:/SFX");
		bus.setVolume(state ? 1 : 0);
	}

	public bool isSoundOn()
	{
		return PlayerPrefs.GetInt("sound_on", 1) == 1;
	}

	public static FmodAudioManager get()
	{
		if (instance == null)
		{
			instance = UnityEngine.Object.FindObjectOfType<FmodAudioManager>();
			if (instance == null)
			{
				instance = new GameObject("(FMOD_AudioManager)").AddComponent<FmodAudioManager>();
			}
			UnityEngine.Object.DontDestroyOnLoad(instance.gameObject);
			// Reapplying the saved settings makes the bus volumes match the stored preferences
			// from the first fetch.
			instance.setMusic(instance.isMusicOn());
			instance.setSound(instance.isSoundOn());
		}
		return instance;
	}
}
