/*
 * Machine prop copy whose process step simply runs the base behaviour.
 */
using UnityEngine;

public class PropCopyOlfactif : MachinePropCopy
{
    protected override void process()
    {
        base.process();
    }
}
