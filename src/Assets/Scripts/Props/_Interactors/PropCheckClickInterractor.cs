using UnityEngine;

/// <summary>
/// Detects a press or release edge of the pointer, optionally only while an interactor object is
/// selected.
/// </summary>
public class PropCheckClickInterractor : PropModule 
{
    public enum clickState {
        OnClickDown,
        OnClickUp   
    }
    public clickState clickEvent;
    public bool needToToucheSomething = true;
    bool previousFingerState;
    bool previousSelectedState;

    public PropCheckClickInterractor() { }
    public override string getSummary() { return "wait for a click on an interractor"; }
    protected override bool check()
    {
        bool fingerState = InputTouchBridge.get().hasFingers();
        bool selectedState = InputTouchBridge.get().hasSelectedObject();
        // Down means a finger now and none on the last call; up means the reverse.
        bool click = (clickEvent == clickState.OnClickDown) ? fingerState && !previousFingerState : !fingerState && previousFingerState;
        if (click == true) 
        {
            // Selection on the current or the previous call counts. This keeps an up edge valid
            // after the selection ends on the same frame as the release.
            if (selectedState || previousSelectedState || !needToToucheSomething)
            {
                // The previous states are stored on both return paths so the next edge is measured
                // from this call.
                previousFingerState = fingerState;
                previousSelectedState = selectedState;
                return true;
            }
        }
        previousFingerState = fingerState;
        previousSelectedState = selectedState;
        return false;
    }
   
    
}
