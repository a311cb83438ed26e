/*
 * Swaps two selectors between the positions listed in engineRangeTargets. The selector named by
 * the event moves to the next target in the cycle, and whichever selector already sits at that
 * target moves into the vacated one. Positions are read from each selector's EngineRange progress
 * and changed by launching the state picker at the matching index.
 */
using System;
using UnityEngine;

public class MachineSelectorOrder : MachineLogic
{
    [Serializable]
    public class SelectorOrderParameters
    {
        public string name;
        public EngineRange range;

        public PropStatePicker[] stateOrders = { };

        public void setState(int index)
        {
            stateOrders[index].launch();
        }
    }

    public float[] engineRangeTargets = { };
    public SelectorOrderParameters[] selectorOrderParameters = { };

    public override void eventSolving(string eventId)
    {
        SelectorOrderParameters current = null;
        SelectorOrderParameters next = null;
        float currentProgress = -1;

        // Find the current state
        for (int i = 0; i < selectorOrderParameters.Length; i++)
        {
            // If several entries share the name, the last one wins.
            if (selectorOrderParameters[i].name == eventId)
            {
                current = selectorOrderParameters[i];
                currentProgress = current.range.getProgress();
            }
        }

        // find the index of the engineRangeTarget (two leds)
        int targetIndex = engineRangeTargets.findIndex(currentProgress);
        if (targetIndex == -1)
        {
            LogHomo.machinelogic("Wrong range target (" + currentProgress + ")", this);
            return;
        }

        // find the next index
        int nextTargetIndex = (targetIndex + 1) % engineRangeTargets.Length;
        float nextTarget = engineRangeTargets[nextTargetIndex];

        // find the order corresponding to that index
        for (int i = 0; i < selectorOrderParameters.Length; i++)
        {
            if (Mathf.Approximately(selectorOrderParameters[i].range.getProgress(), nextTarget))
            {
                next = selectorOrderParameters[i];
            }
        }

        // apply orders
        current.setState(nextTargetIndex);
        next.setState(targetIndex);
    }
}
