/*
 * Calls stop on every sub module of the owning prop state when this module launches.
 */
using UnityEngine;

public class PropStopAllSubStates : PropModule
{
    protected override void launch()
    {
        base.launch();

        PropModule[] subs = this.propStateOwner.subs;

        for (int i = 0; i < subs.Length; i++)
        {
            subs[i].stop();
        }
    }

    public override string getSummary()
    {
        return ("Stop all the subs");
    }
}
