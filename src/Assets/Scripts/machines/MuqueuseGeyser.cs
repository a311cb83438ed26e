/*
 * Exposes the world-space bounds of its first child sprite; setup does nothing.
 */
using UnityEngine;

public class MuqueuseGeyser : EngineObject
{
    public void setup()
    {

    }

    public Bounds getBounds()
    {
        return this.GetComponentInChildren<SpriteRenderer>().bounds;
    }
}
