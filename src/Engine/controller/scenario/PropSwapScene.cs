using UnityEngine;
using UnityEngine.SceneManagement;

//change de scene sans passer par la timeline
//la scène actuelle est prise are référence
public class PropSwapScene : PropModule {
    #region init
    public string sceneName = string.Empty;
    #endregion

    #region logic
    public override string getSummary() {
        return "change de scene sans tenir compte de la timeline";
    }
    protected override void launch() {
        base.launch();
        // An empty name reloads the scene that holds this prop. Non-additive LoadScene replaces
        // all loaded scenes, including this prop's own.
        if (sceneName.Length <= 0) {
            Scene scene = SceneFetcher.getSceneOfTransform(transform);
            sceneName = scene.name;
        }

        SceneManager.LoadScene(sceneName);
    }

    #endregion
}
