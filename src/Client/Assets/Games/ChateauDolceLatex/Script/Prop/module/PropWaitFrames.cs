/*
 * Waits a set number of module updates after launch, counting down one per update.
 */
using UnityEngine;

public class PropWaitFrames : PropModule
{
    public int frameQtyToWait = 1;

    protected int framesWait;

    public override string getSummary()
    {
        return "permet d'attendre X frames avant de passer à la suite de la timeline";
    }

    protected override void launch()
    {
        base.launch();
        framesWait = frameQtyToWait;
    }

    protected override bool check()
    {
        // Strictly below zero, so frameQtyToWait 1 goes 1, 0, -1 and passes after two decrements.
        return framesWait < 0;
    }

    protected override void updateModule()
    {
        base.updateModule();

        framesWait--;
    }

    public override string toString()
    {
        base.toString();
        // Shows the remaining count against the requested count.
        info += "\n" + framesWait + " / " + frameQtyToWait;
        return info;
    }
}
