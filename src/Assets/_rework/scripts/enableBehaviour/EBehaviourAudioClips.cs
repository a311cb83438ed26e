/*
 * Base holding a clip list and one audio type for subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class EBehaviourAudioClips : EnableBehaviour
{
    public eAudioType audioType;
    public List<AudioClip> audioClips = new List<AudioClip>();
}
