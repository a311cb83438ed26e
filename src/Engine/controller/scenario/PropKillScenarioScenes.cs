using UnityEngine;
using UnityEngine.SceneManagement;

//va vérifier les scènes à décharger de la timeline 
//puis détruire toutes les scènes du chapitre courant
//--> efface tout logiquement
public class PropKillScenarioScenes : PropModule {
    #region logic
    protected override void launch() {
        base.launch();
        killGameplays();
    }

    public override string getSummary() {
        return "Unload all scenario scenes";
    }
    #endregion

    #region static
    /// <summary>
    /// Static so it can be called without an instance. The removal runs as a coroutine, so this
    /// returns before the scenes are gone.
    /// </summary>
    public static void killGameplays() {
        var fetcher = SceneFetcher.get();
        CoroutineManager.launch(fetcher.processRemoveGameplayScenes());
    }
    #endregion
}
