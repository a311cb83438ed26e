/*
 * Puts a set of named limbs into a waiting state and waits until every limb reaches its validation
 * state. engineSetupComplete turns each entry of limbNames into two props, one named "organ-" plus
 * the name and one named "box-" plus the name. launch queues a start state on both props of each
 * pair, and check polls the organ props. endProcess resets the "timer" prop only when more than
 * one limb was used.
 */
using UnityEngine;

public class PropControlLimb : PropModule
{
    public string[] limbNames;
    protected PropBase[] boxes;
    protected PropBase[] limbs;
    int waitFrames;
    public bool boss;

    //-------------------------------------------------
    public PropControlLimb() { }
    public override string getSummary() { return "attendre qu'on appuie sur N limb"; }
    public override void engineSetupComplete()
    {
        base.engineSetupComplete();

        System.Collections.Generic.List<PropBase> l1 = new System.Collections.Generic.List<PropBase>();
        System.Collections.Generic.List<PropBase> l2 = new System.Collections.Generic.List<PropBase>();
        // Both lists are filled in the same loop, so limbs[a] and boxes[a] always belong to
        // limbNames[a].
        for (int a = 0; a < limbNames.Length; a++)
        {
            l1.Add(PropBase.getPropByName("organ-" + limbNames[a]));
            l2.Add(PropBase.getPropByName("box-" + limbNames[a]));
        }

        boxes = l2.ToArray();
        limbs = l1.ToArray();
    }
    protected override void launch()
    {
        base.launch();

        for (int a = 0; a < limbs.Length; a++)
        {
            limbs[a].queueState("yellow-static", false, 0);

            boxes[a].queueState(boss ? "boss-activ-" : "active", false, 0);
        }
    }
    protected override bool check()
    {
        for (int a = 0; a < limbs.Length; a++)
        {
            // A single limb that is not yet in the expected state fails the whole check. The boss
            // variant expects "yellow-blink" instead.
            if (!limbs[a].isAtState(boss ? "yellow-blink" : "wait-for-validation")) return false;
        }

        // Once all limbs match, a positive waitFrames holds success back one call per count.
        if (waitFrames > 0)
        {
            waitFrames--;
            return false;
        }
        return true;
    }
    protected override void endProcess()
    {
        base.endProcess();
        
        if(limbNames.Length > 1)
        {
            PropBase prop = PropBase.getPropByName("timer");
            prop.queueState("reset", false, 0);
        }
    }
}
