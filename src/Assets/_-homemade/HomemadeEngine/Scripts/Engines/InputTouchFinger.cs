/*
 * Keeps one finger's state up to date through update(), which is called with a screen position, a
 * phase and a camera. update() records the start position on Began, the pixel delta since the last
 * call, a world position flattened to z 0, the last few per-frame movement magnitudes, and every
 * collider on the "input" layer under the finger. The getters and hasTouched only read what the
 * last update() stored.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A finger on the screen (or the mouse as finger 0), kept up to date by InputTouchBridge
/// </summary>
public class InputTouchFinger
{
    public int fingerId;
    public TouchPhase phase;
    public Vector2 position;          // screen position (pixels)
    public Vector2 startPosition;     // screen position where the touch began
    public Vector2 deltaPosition;     // pixels since the last frame
    public Vector3 worldPosition;
    public InputObject captured;      // the input object holding this finger
    public List<RaycastHit2D> touchedObjects = new List<RaycastHit2D>();

    /// <summary>
    /// The queue holds at most this many magnitudes, with the oldest dequeued first.
    /// </summary>
    protected const int momentumFrames = 5;
    protected Queue<float> _momentums = new Queue<float>();

    public InputTouchFinger(int id)
    {
        fingerId = id;
    }

    public Vector2 worldPosition2 { get { return worldPosition; } }
    public Vector2 pixelPosition { get { return position; } }

    public void update(Vector2 screenPosition, TouchPhase touchPhase, Camera cam)
    {
        bool began = touchPhase == TouchPhase.Began;
        if (began)
        {
            startPosition = screenPosition;
            _momentums.Clear();
        }
        // On Began the stored position belongs to an earlier touch, so the delta is zero. Moving
        // from (100,50) to (103,54) gives a delta of (3,4) and a momentum of 5.
        deltaPosition = began ? Vector2.zero : screenPosition - position;
        position = screenPosition;
        phase = touchPhase;

        // Without a camera the pixel position is used as the world position.
        Vector3 world = cam != null ? cam.ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)) : (Vector3)position;
        worldPosition = new Vector3(world.x, world.y, 0f);

        _momentums.Enqueue(deltaPosition.magnitude);
        while (_momentums.Count > momentumFrames) _momentums.Dequeue();

        touchedObjects.Clear();
        // A zero-direction raycast returns every collider on the "input" layer containing the
        // point. The list is cleared first, so it reflects only the latest update.
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(worldPosition2, Vector2.zero, Mathf.Infinity, LayerMask.GetMask("input")))
        {
            touchedObjects.Add(hit);
        }
    }

    // pixels moved in the last frame
    public float getMomentum()
    {
        // The loop ends on the newest entry, so this returns 0 before any update.
        float last = 0f;
        foreach (float m in _momentums) last = m;
        return last;
    }

    // pixels moved a frame, averaged on the last frames
    public float getMomentumAverage()
    {
        if (_momentums.Count == 0) return 0f;
        float sum = 0f;
        // This averages up to five entries, so magnitudes 2, 4 and 6 give 4.
        foreach (float m in _momentums) sum += m;
        return sum / _momentums.Count;
    }

    public bool hasStayedNearStartTouchPosition(float dist)
    {
        // Both positions are in screen pixels, so dist is in pixels.
        return Vector2.Distance(startPosition, position) <= dist;
    }

    public bool hasTouched(Collider2D col, out RaycastHit2D hit)
    {
        for (int i = 0; i < touchedObjects.Count; i++)
        {
            if (touchedObjects[i].collider == col)
            {
                hit = touchedObjects[i];
                return true;
            }
        }
        hit = default(RaycastHit2D);
        return false;
    }

    public override string ToString()
    {
        return "finger #" + fingerId + " " + phase + " screen " + position + " world " + worldPosition2 + " touching " + touchedObjects.Count + (captured != null ? " captured by " + captured.name : "");
    }
}
