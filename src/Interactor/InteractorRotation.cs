using UnityEngine;

/// <summary>
/// Turns its target around its position as a finger circles it; counts the angle and the turns (counter-clockwise positive)
/// Progress is the fraction of the current turn
/// </summary>
public class InteractorRotation : InteractorBase
{
    public float _totalAngle;       // degrees since the last turns reset
    public float _realTotalAngle;   // degrees since the last real angle reset
    protected float _fingerAngle;

    protected Transform getPivot()
    {
        return target != null ? target : transform;
    }

    protected float getFingerAngle()
    {
        Vector2 dir = _finger.worldPosition2 - (Vector2)getPivot().position;
        return Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
    }

    protected override void onNewTouchOver()
    {
        base.onNewTouchOver();
        _fingerAngle = getFingerAngle();
    }

    protected override void update_finger()
    {
        base.update_finger();
        float angle = getFingerAngle();
        rotate(Mathf.DeltaAngle(_fingerAngle, angle));
        _fingerAngle = angle;
    }

    protected virtual void rotate(float delta)
    {
        _totalAngle += delta;
        _realTotalAngle += delta;
        getPivot().Rotate(0f, 0f, delta);
        setProgress(Mathf.Repeat(_totalAngle, 360f) / 360f, true);
    }

    public float getAngle()
    {
        return _totalAngle;
    }

    // turns as a fraction, negative clockwise
    public float getPartialTurns()
    {
        return _totalAngle / 360f;
    }

    // complete turns
    public int getTurns()
    {
        return (int)getPartialTurns();
    }

    public int getTotalTurns()
    {
        return getTurns();
    }

    public float getRealTotalTurns()
    {
        return _realTotalAngle / 360f;
    }

    public void resetTurnsCount()
    {
        _totalAngle = 0f;
    }

    public void resetRealAngleValue()
    {
        _realTotalAngle = 0f;
    }
}
