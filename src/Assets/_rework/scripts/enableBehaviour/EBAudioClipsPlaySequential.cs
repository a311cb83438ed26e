/*
 * Plays the list's clips in order, one per enable, and wraps around.
 */
using UnityEngine;

public class EBAudioClipsPlaySequential : EBehaviourAudioClips
{
    protected int currentIndex;

    override protected void onEnable()
    {
        base.onEnable();

        AudioManager.playAudioClip(audioClips[currentIndex], audioType);
        // Example: three clips play 0, 1, 2, then 0 again; the list must hold at least one clip.
        currentIndex = (currentIndex +1 )% audioClips.Count;
    }
}
