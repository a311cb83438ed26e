/*
 * Marks the current level as finished in the shared DataManager data as soon as this module
 * launches.
 */
using UnityEngine;

public class PropDataSetLevelDone : PropModule
{

    public override string getSummary()
    {
        return "permet de dire aux data qu'on a bien fini le niveau";
    }

    protected override void launch()
    {
        base.launch();
        DataManager.get().setLevelDone(true);
    }

}
