/*
 * Restarts the state that owns this module.
 */
using UnityEngine;

public class PropResetState : PropModule
{
    public override string getSummary() => "reset a state";

    protected override bool needDelay() => true;

    protected override void solveNext()
    {
        // Stopping before launching makes the owner run its launch logic again from the start.
        propStateOwner.stop();
        propStateOwner.launch();
    }

    protected override bool canClean() => false;
}
