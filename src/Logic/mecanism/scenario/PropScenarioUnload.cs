using UnityEngine;
using UnityEngine.SceneManagement;

//permet de virer les scene inactives de la timeline
//ne devrait pas dépendre du scenario
public class PropScenarioUnload : PropModule
{
	// init
	// ----------------------------------------------
	public override string getSummary() {
        return "indique au moteur qu'il peut virer les scènes marquées dans la timeline";
    }
    protected override void launch() {
        base.launch();

        // Touch recording is turned off before the scenes are removed.
        DataManager.get().toggleRecordTouches(false);

        debugLog("~PropScenarioUnload~ launch() for " + transform.name);
        PropScenario ps = PropScenario.getScenario(transform);

        // onUnloadCompleted runs after the scenario's onUnloaded has already queued its next
        // state.
        ps.event_unload(onUnloadCompleted);
    }
    //appelle quand ca a dégagé toutes les scènes
    protected void onUnloadCompleted() {
        debugLog("PropScenarioUnload :: unload compeleted ! removing loading screen overlay");
        // Hides the loading overlay once all unused scenes are gone.
        UiLoading.get().hide();
    }
}
