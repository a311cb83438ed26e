/*
 * Passes when the water lance's progress mirrors the vertical control's progress within a
 * tolerance. Passes when it does not when invert is set.
 */
using UnityEngine;

public class PropTongueWasserCheck : PropModule
{
    public EngineRange verticalControl;
    public EngineRange wasserLanz;
    [Range(0,1)]
    public float tolerance = 0.1f;

    public bool invert;

    private bool correctWasserLanzInput(){
        // For progress in 0..1 this is 1 - p: vertical 0.3 expects 0.7, accepting 0.6 to 0.8 with
        // tolerance 0.1, both ends included.
        float verticalControlProgress = Mathf.Abs(verticalControl.getProgress() - 1);
        float wasserLanzProgress = (wasserLanz.getProgress());
        return wasserLanzProgress <= verticalControlProgress + tolerance &&
                wasserLanzProgress >= verticalControlProgress - tolerance;
            
    }

    protected override bool check()
    {
        if (!invert)
            return correctWasserLanzInput();
        else
            return !correctWasserLanzInput();
    }

    public override string getSummary()
    {
        return "Compare with vertical control to determine if wasserlanz orientation is correct.";
    }
}
