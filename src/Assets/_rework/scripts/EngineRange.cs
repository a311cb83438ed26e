/*
 * Wraps a FloatRange as an engine object. Each engine update advances the range and reports
 * changes through callbacks for becoming full, becoming empty, starting to move and settling idle.
 * setProgress clamps its input to 0..1. EngineRangeCheck finds an EngineRange by name and compares
 * its progress with a threshold, and averageChecks reduces a set of such checks to the fraction
 * that pass.
 */
using UnityEngine;
using System;

[System.Serializable]
public class EngineRangeCheck
{
    [ComponentNamePicker(typeof(EngineRange),true)]
    public string engineRangeName;
    public EngineRange engineRange;
    public MathTools.eComparisonType comparisonType = MathTools.eComparisonType.Equal;
    [Range(0f, 1f)]
    public float value = 1f;

    // if one or more of the value are missing, you won't be able to call completion
    public static float averageChecks(EngineRangeCheck[] ranges)
    {
        // Example: three checks with two passing give 2/3, about 0.667. An empty array divides 0
        // by 0 and gives NaN.
        float infoCompletion = 0f;
        for (int i = 0; i < ranges.Length; i++)
        {
            if (ranges[i].check())
            {
                infoCompletion += 1f;
            }
        }
        infoCompletion = infoCompletion / ranges.Length;
        return infoCompletion;
    }

    public void setup(Component context)
    {
        if (!string.IsNullOrEmpty(engineRangeName) && engineRange == null)
        {
            // The name is looked up only when one is set and no EngineRange reference was assigned
            // directly.
            engineRange = PropBase.getPropBaseComponent<EngineRange>(context, engineRangeName);
        }
    }

    public bool check()
    {
        return MathTools.comparisonCheck(engineRange.getProgress(), comparisonType, value);
    }
}

public class EngineRange : EngineObject
{
    public float startAt;
    public Action onEmpty;
    public Action onFull;
    public Action onMove;
    public Action onIdle;

    protected float _idleTimer = 0;

    protected FloatRange range = new FloatRange();

    public float startSpeed = 1000f;

    /// <summary>
    /// Starts at -1, outside the 0..1 range that setProgress clamps to, so the first update
    /// normally counts as a change.
    /// </summary>
    protected float _previousProgress = -1;

	protected override void build() {
		base.build ();
        setProgress(startAt, true);
        setSpeed(startSpeed);
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        range.update();

        // Each change re-arms a 0.25 s idle timer, and onMove fires only if the timer had already
        // run out. With steady 0.1 s frames, the third frame without change takes the timer to
        // -0.05 and fires onIdle once.
        if(range.getProgress() != _previousProgress)
        {
            if (range.isFull()&&onFull!=null) onFull();
            if (range.isEmpty() && onEmpty != null) onEmpty();
            
            if (_idleTimer <= 0 && onMove != null) onMove();

            _idleTimer = 0.25f;
        }

        if(_idleTimer > 0)
        {
            _idleTimer -= GameTime.deltaTime;
            if (_idleTimer <= 0 && onIdle != null) onIdle();
        }

        _previousProgress = range.getProgress();
    }


    /// <summary>
    /// Checks progress &gt;= 1 directly, while isEmpty delegates to the range.
    /// </summary>
    public bool isFull()
    {
        return range.getProgress() >= 1f;
    }
    public bool isEmpty()
    {
        return range.isEmpty();
    }


    public void addProgress(float prog)
    {
        range.incrementProgress(prog);
        
    }
    
    public void setProgress(float prog, bool forceAtValue = false)
    {

        // Clamped first, so a startAt of 1.5 from build starts the range full.
        prog = Mathf.Clamp01(prog);

        range.setProgress(prog, forceAtValue);
    }

    public float getLastProgress()
    {
        return range.getLastProgress();
    }

    public float getProgress()
    {
        return range.getProgress();
    }

    public float getDeltaProgress()
    {
       return getProgress() - getLastProgress();
    }

    public float getAim()
    {
        return range.getAim();
    }

    public float getSpeed()
    {
        return range.getSpeed();
    }

    public void setSpeed(float newSpeed)
    {
        range.setupSpeed(newSpeed);
    }

    public FloatRange getRange()
    {
        return range;
    }


    public static float getDistance(EngineRange range1, EngineRange range2, bool loop = true)
    {
        return MathTools.getDistanceLoop(range1.getProgress(), range2.getProgress(),1f);
    }

	public override string toString ()
	{
		// base.toString fills the shared info field with the engine summary, and this method
		// appends to it.
		base.toString();

        if(range != null)
            info += string.Format("\n progress: {0:0.000} / {1:0.000} (speed: {2} )",getProgress(), getAim(),getSpeed());
        else
            info += "\n no range";

        return info;
	}
}
