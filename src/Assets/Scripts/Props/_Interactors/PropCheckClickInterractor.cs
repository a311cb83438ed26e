using UnityEngine;

public class PropCheckClickInterractor : PropModule 
{
    public enum clickState {
        OnClickDown,
        OnClickUp   
    }
    public clickState clickEvent;
    public bool needToToucheSomething = true;
    bool previousFingerState;

    public PropCheckClickInterractor() { }
    public override string getSummary() { return "wait for a click on an interractor"; }
    protected override bool check()
    {
        bool fingerState = InputTouchBridge.get().hasFingers();
        bool click = (clickEvent == clickState.OnClickDown) ? fingerState && !previousFingerState : !fingerState && previousFingerState;
        if (click == true) 
        {
            if (!InputTouchBridge.get().hasSelectedObject() || !needToToucheSomething)
            {
                previousFingerState = fingerState;
                return true;
            }
        }
        previousFingerState = fingerState;
        return false;
    }
   
    
}
