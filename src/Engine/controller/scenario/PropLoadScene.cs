/*
 * Loads a named scene through SceneSwapper.swapSceneTimeline and completes once the swap callback
 * has run and that scene reports loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PropLoadScene : PropModule {
    #region init
    public string sceneName = string.Empty;

    protected Scene sc;
    protected bool isDone;
    #endregion

    #region logic
    public override string getSummary() {
        return "force le chargement d'une scène spécifique";
    }
    protected override void launch() {
        base.launch();

        isDone = false;
        SceneSwapper.swapSceneTimeline(sceneName, () => {
            sc = SceneManager.GetSceneByName(sceneName);
            isDone = true;
        });
    }

    protected override bool check() {
        // isDone alone is not enough: the scene found by name in the callback must also be loaded,
        // tested again on each call.
        if (!isDone) return false;
        if (!sc.isLoaded) return false;

        return true;
    }
    protected override void endProcess() {
        base.endProcess();
    }
    #endregion
}
