/*
 * On launch, shows the options menu icon through PropMenuOptionIconToggle.
 */
using UnityEngine;

public class PropScenarioStartup : PropModule
{
    // init
    // ----------------------------------------------
    public override string getSummary() {
        return "prévenir le scénario qu'il démarre";
    }
    protected override void launch() {
        base.launch();

        PropMenuOptionIconToggle.showMenuIconOption();
    }
}
