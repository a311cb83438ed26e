/*
 * Enables the assigned behaviour after a random delay of between 0 and 1 second.
 */
using UnityEngine;

public class DelayedStart : MonoBehaviour
{

    public Behaviour behaviour;

    void Awake()
    {
        base.Invoke("enableScript", UnityEngine.Random.value);
    }
    void enableScript()
    {
        this.behaviour.enabled = true;
    }
}
