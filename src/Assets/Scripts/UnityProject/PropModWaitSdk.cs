/*
 * Waits on the base module's check and adds no condition of its own.
 */
using UnityEngine;


public class PropModWaitSdk : PropModule
{
    public override string getSummary()
    {
        return "waiting for sdks to be ready";
    }

    protected override bool check()
    {
        return base.check();
    }
}
