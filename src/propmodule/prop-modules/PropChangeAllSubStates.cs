/*
 * Launches every sub module of the owning prop state, in array order, when this module launches.
 */
using UnityEngine;


public class PropChangeAllSubStates : PropModule
{
    protected override void launch()
    {
        base.launch();

        foreach (PropModule sub in this.propStateOwner.subs)
        {
            sub.callLaunch();   // call/launch sub state m8 !
        }
    }

    public override string getSummary()
    {
        return("Change all sub states");
    }
}
