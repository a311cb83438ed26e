/*
 * Plays its clip through AudioManager whenever onEnable runs.
 */
using UnityEngine;

public class EBAudioClipPlay : EBehaviourAudioClip
{

    override protected void onEnable()
    {
        base.onEnable();
        AudioManager.playAudioClip(audioClip, audioType);
    }
}
