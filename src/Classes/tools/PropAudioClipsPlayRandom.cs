using System.Collections.Generic;

public class PropAudioClipsPlayRandom : PropAudioClipsPlay
{
	public int count = 1;

	public bool exclusive = true;

	protected override void launch()
	{
		// Base launch is not called, so the play-all behaviour is replaced by the random selection
		// below.
		setActivity(true);
		if (count == 1)
		{
			AudioManager.playAudioClip(audioClips[audioClips.getRandomIndex()], audioType);
			return;
		}
		List<int> list = new List<int>(audioClips.Length);
		if (exclusive)
		{
			for (int i = 0; i < audioClips.Length; i++)
			{
				list.Add(i);
			}
			// Removes random indices until count remain; e.g. 5 clips and count 3 runs j from -2
			// to -1, two removals. With count at or above the clip total, every clip plays.
			for (int j = count - list.Count; j < 0; j++)
			{
				list.RemoveAt(list.getRandomIndex());
			}
		}
		else
		{
			// Without exclusivity, indices are drawn independently, so one clip can play several
			// times at once.
			for (int k = 0; k < count; k++)
			{
				list.Add(audioClips.getRandomIndex());
			}
		}
		for (int l = 0; l < list.Count; l++)
		{
			AudioManager.playAudioClip(audioClips[list[l]], audioType);
		}
	}
}
