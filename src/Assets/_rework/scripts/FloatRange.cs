using UnityEngine;

// how a value travels to its aim
public enum eTransfertType { Instant, Lerp, MoveToward, Accelerate, Curve }

public enum eRotationDirection { None, Clockwise, CounterClockwise }

/// <summary>
/// A 0..1 value moving toward its aim at its speed (units per second)
/// </summary>
[System.Serializable]
public class FloatRange
{
    protected float _progress;
    protected float _lastProgress;
    protected float _aim;
    protected float _speed = 1f;

    public void setProgress(float value, bool force = false)
    {
        if (force && Mathf.Clamp01(value) == _progress) return; // a forced set that moves nothing keeps the aim (a released interactor's spent inertia)
        _aim = Mathf.Clamp01(value);
        if (force)
        {
            _progress = _aim;
        }
    }

    public void incrementProgress(float step)
    {
        setProgress(_aim + step);
    }

    public void update()
    {
        _lastProgress = _progress;
        _progress = Mathf.MoveTowards(_progress, _aim, _speed * GameTime.deltaTime);
    }

    public void setupSpeed(float speed)
    {
        _speed = speed;
    }

    public void reset()
    {
        _progress = _lastProgress = _aim = 0f;
    }

    public float getProgress() { return _progress; }
    public float getLastProgress() { return _lastProgress; }
    public float getAim() { return _aim; }
    public float getSpeed() { return _speed; }
    public bool isEmpty() { return _progress <= 0f; }
    public bool isFull() { return _progress >= 1f; }
}
