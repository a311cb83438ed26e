/*
 * Asks SceneSwapper to remove a named scene and completes only after the removal callback, the
 * scene no longer being loaded and a short extra wait.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PropUnloadScene : PropModule{
    #region variables
    public string sceneName = string.Empty;

    Scene sc;
    protected bool isDone;
    protected int waitFrames;
    #endregion

    #region logic
    public override string getSummary() {
        return "unload the designated scene";
    }

    protected override void launch() {
        base.launch();
        // An empty name falls back to the scene holding this object and is stored in sceneName, so
        // later launches reuse it.
        if (sceneName.Length <= 0) {
            Scene sceneCurrent = SceneFetcher.getSceneOfTransform(transform);
            sceneName = sceneCurrent.name;
        }

        // Taken before removal so check can watch this handle become unloaded.
        sc = SceneManager.GetSceneByName(sceneName);
        isDone = false;

        Log.loading("PropUnloadScene :: asked to unload scene of name : " + sceneName, null);
        SceneSwapper.removeScene(sceneName, () => {
            isDone = true;
        });

        waitFrames = 5;
    }

    protected override bool check() {
        if (!isDone) return false;
        if (sc.isLoaded) return false;
        // After the scene is gone, five more calls to check return false before it succeeds.
        if (waitFrames > 0) {
            waitFrames--;
            return false;
        }
        return true;
    }
    protected override void endProcess() {
        base.endProcess();
        Debug.Log(propParent.name + " asked to <b>remove scene</b> " + sceneName + ", process is now done");
    }
    #endregion
}
