/*
 * Base holding one clip and its audio type for subclasses.
 */
using UnityEngine;

public abstract class EBehaviourAudioClip : EnableBehaviour
{
    public AudioClip audioClip;
    public eAudioType audioType;
}
