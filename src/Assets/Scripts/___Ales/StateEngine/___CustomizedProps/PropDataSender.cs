using UnityEngine;

/// <summary>
/// this prop should be used by the end engine because it'll stop the tracking
/// so do not use it if we can still track the users in the rest of the game
/// </summary>
public class PropDataSender : PropModule
{
    public bool saveCurrentData = true;

    public override string getSummary()
    {
        return "permet de stop le tracking puis de lancer le process d'envoi des datas a la DB";
    }

    protected override void launch()
    {
        base.launch();

        // With saveCurrentData off, the data is sent without stopping tracking first.
        if (saveCurrentData)
        {
            DataManager.get().stopTracking();
        }
        
        LogHomo.tracking("sending data from PropDataSender");
        // The send runs in both cases.
        DataManager.send_datas();
    }
}
