/*
 * On each enable, plays one randomly chosen clip from the list, but only when more than
 * delayBetweenPlay seconds have passed since the last play.
 */
using UnityEngine;

public class EBAudioClipsPlayRandom : EBehaviourAudioClips
{
    private float lastPlayTime = 0;
    public float delayBetweenPlay = 0.2f;

    override protected void onEnable()
    {
        base.onEnable();

        // lastPlayTime starts at 0, so an enable during the first 0.2 seconds of play is skipped.
        if (Time.time - lastPlayTime > delayBetweenPlay)
        {
            lastPlayTime = Time.time;
            AudioManager.playAudioClip(audioClips.getRandomValue(), audioType);
        }
    }
}
