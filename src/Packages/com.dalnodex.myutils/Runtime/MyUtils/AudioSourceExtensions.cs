/*
 * Reports playback position as a fraction of clip length, so 3 s into a 10 s clip gives 0.3. A
 * stopped source strictly between start and end counts as paused.
 */
using UnityEngine;

public static class AudioSourceExtensions
{
	public static float getNormalizedTime(this AudioSource audioSource)
	{
		if (audioSource.clip != null && audioSource.clip.length > 0)
		{
			return audioSource.time / audioSource.clip.length;
		}
		return 0;
	}
	public static bool isPaused(this AudioSource audioSource)
	{
		float time = audioSource.getNormalizedTime();
		return !audioSource.isPlaying && time > 0 && time < 1;
	}
}
