using UnityEngine;
using UnityEngine.SceneManagement;

//appliqué au prop PropData qui s'occupe d'afficher les question
//
//permet quand la phase de question est terminée de passer au scenario automatiquement
public class PropScenarioDataAskingDone : PropModule
{
    // init
    // ----------------------------------------------
    public override string getSummary() {
        return "permet au menu de question de data tracking de prévenir qu'il a terminé";
    }
    protected override void launch() {
        base.launch();

        HomoScene scene = SceneFetcher.getCurrentActiveScene();
        // Assumes the prop named "scenario" is a PropScenario. The explicit cast throws otherwise.
        PropBase prop_scenario = scene.getPropByName("scenario");

        PropScenario pscenario = (PropScenario)prop_scenario;
        pscenario.event_dataTrackingDone();
    }
}
