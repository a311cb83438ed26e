/*
 * Lets other components set an EngineRange's progress to a given value, or switch it between 0 and
 * 1.
 */
using UnityEngine;

public class CallEngineRange : MonoBehaviour{
    public EngineRange engineRange;

    public void setValue(float val){
        engineRange.setProgress(val, false);
    }

    public void toggleValue(){
        // Only an exact 0 becomes 1; any other progress, such as 0.5, becomes 0.
        engineRange.setProgress(engineRange.getProgress() == 0 ? 1 : 0, false);
    }
}
