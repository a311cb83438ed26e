/*
 * Prop module that calls DataManager.assignAsk when launched; its summary describes applying
 * question results to data tracking.
 */
using UnityEngine;

public class DataAssignAsk : PropModule
{
    public override string getSummary()
    {
        return "applique le résultat des questions au tracking de data";
    }

    protected override void launch()
    {
        base.launch();

        DataManager.get().assignAsk();
    }

}
