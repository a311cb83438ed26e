/*
 * Reads touches, or the left mouse button and wheel when not on mobile and no touch is present,
 * once per frame. It keeps one InputTouchFinger per finger id, updates its position, then raises
 * onTouch, onOver or onRelease. It also works out deltaPinch from the first two fingers. A single
 * instance is found or created through get() and survives scene loads. Input objects subscribe to
 * the three actions and mark fingers as captured.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the touches (or, off mobile, the mouse and its wheel) into InputTouchFingers each frame
/// and tells the input objects : onTouch when a finger begins, onOver while it stays, onRelease when it ends
/// </summary>
public class InputTouchBridge : MonoBehaviour
{
    protected static InputTouchBridge _instance;

    public Action<InputTouchFinger> onTouch;
    public Action<InputTouchFinger> onOver;
    public Action<InputTouchFinger> onRelease;

    /// <summary>
    /// Positive means closing in; it is reset to 0 at the start of each Update.
    /// </summary>
    public float deltaPinch;    // pixels the fingers closed in since the last frame (the wheel down off mobile)

    protected List<InputTouchFinger> _fingers = new List<InputTouchFinger>();
    /// <summary>
    /// Negative means there was no two-finger distance last frame.
    /// </summary>
    protected float _lastPinchDistance = -1f;

    public static InputTouchBridge get()
    {
        if (_instance == null)
        {
            // Outside play mode nothing is found or created, and null comes back uncached.
            if (!Application.isPlaying) return null;
            _instance = FindObjectOfType<InputTouchBridge>();
            if (_instance == null)
            {
                GameObject go = new GameObject("[input]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<InputTouchBridge>();
            }
        }
        return _instance;
    }

    public static bool isMobile()
    {
        return Application.isMobilePlatform;
    }

    public Camera getInputCamera()
    {
        return Camera.main;
    }

    void Update()
    {
        Camera cam = getInputCamera();
        deltaPinch = 0f;

        // Real touches win whenever present, even off mobile; the mouse is read only when none
        // exist.
        if (isMobile() || Input.touchCount > 0)
        {
            Touch[] touches = Input.touches;
            for (int i = 0; i < touches.Length; i++)
            {
                processTouch(touches[i].fingerId, touches[i].position, touches[i].phase, cam);
            }
        }
        else
        {
            // Canceled marks a frame with no mouse button activity, and such a frame sends
            // nothing.
            TouchPhase phase = TouchPhase.Canceled;
            if (Input.GetMouseButtonDown(0)) phase = TouchPhase.Began;
            else if (Input.GetMouseButton(0)) phase = TouchPhase.Moved;
            else if (Input.GetMouseButtonUp(0)) phase = TouchPhase.Ended;
            if (phase != TouchPhase.Canceled)
            {
                processTouch(0, Input.mousePosition, phase, cam);
            }
            // Wheel down gives a positive value, the same sign as fingers closing in; a single
            // mouse finger never triggers the pinch override below.
            deltaPinch = -Input.mouseScrollDelta.y;
        }

        updatePinch();
    }

    protected void processTouch(int id, Vector2 screenPosition, TouchPhase phase, Camera cam)
    {
        InputTouchFinger finger = getFingerById(id);
        if (finger == null)
        {
            // A finger already ended before it was ever seen is dropped; a new one is forced to
            // Began, so onTouch always comes first.
            if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) return;
            finger = new InputTouchFinger(id);
            _fingers.Add(finger);
            phase = TouchPhase.Began;
        }
        // The finger is updated before the callbacks, so listeners read this frame's position.
        finger.update(screenPosition, phase, cam);

        switch (phase)
        {
            case TouchPhase.Began:
                if (onTouch != null) onTouch(finger);
                break;
            case TouchPhase.Moved:
            case TouchPhase.Stationary:
                if (onOver != null) onOver(finger);
                break;
            default:
                // The finger leaves the list before onRelease and loses its capture after, so
                // listeners still see who held it.
                _fingers.Remove(finger);
                if (onRelease != null) onRelease(finger);
                finger.captured = null;
                break;
        }
    }

    protected void updatePinch()
    {
        if (_fingers.Count < 2)
        {
            _lastPinchDistance = -1f;
            return;
        }
        // Uses the first two fingers in list order. For example, 200 pixels apart last frame and
        // 150 now gives deltaPinch 50.
        float dist = Vector2.Distance(_fingers[0].position, _fingers[1].position);
        // The first frame with two fingers only records the distance.
        if (_lastPinchDistance >= 0f)
        {
            deltaPinch = _lastPinchDistance - dist;
        }
        _lastPinchDistance = dist;
    }

    public InputTouchFinger getFingerById(int id)
    {
        for (int i = 0; i < _fingers.Count; i++)
        {
            if (_fingers[i].fingerId == id) return _fingers[i];
        }
        return null;
    }

    public bool hasFingers()
    {
        return _fingers.Count > 0;
    }

    public int countFingers()
    {
        return _fingers.Count;
    }

    public InputTouchFinger getFingerByIndex(int index)
    {
        if (index < 0 || index >= _fingers.Count) return null;
        return _fingers[index];
    }

    // is a finger holding an input object ?
    public bool hasSelectedObject()
    {
        for (int i = 0; i < _fingers.Count; i++)
        {
            if (_fingers[i].captured != null) return true;
        }
        return false;
    }
}
