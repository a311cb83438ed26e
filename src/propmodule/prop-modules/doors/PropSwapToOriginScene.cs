/*
 * When the module's process ends, passes the path of the scene at build index 0 to
 * SceneSwapper.swapSceneTimeline.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PropSwapToOriginScene : PropModule
{
    public override string getSummary()
    {
        return("va changer de scene pour la première scène déclarée dans les build settings (ça devrait etre 'level-selection')");
    }

    protected override void endProcess()
    {
        base.endProcess();

        // Build index 0 is the first scene in the build settings list.
        string path = SceneUtility.GetScenePathByBuildIndex(0);

        // NEXT SCENE IS DEFINED BY LEVEL BUILD INDEX 

        SceneSwapper.swapSceneTimeline(path);
    }
}
