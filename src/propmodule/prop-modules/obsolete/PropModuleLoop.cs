/*
 * Queues the owning state again on the parent prop during setup, and reports through needDelay
 * that a delay is needed.
 */
using UnityEngine;

[ObsoleteComponent("Utilisez PropModuleStateLoop.cs")]
public class PropModuleLoop : PropModule
{
    public override string getSummary()
    {
        return("relance la meme state d'un prop");
    }

    public override void setup()
    {
        base.setup();

        propParent.queueState(this.propStateOwner.name);
    }

    protected override bool needDelay()
    {
        return(true);
    }
}
