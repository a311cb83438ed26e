/*
 * Module that loads another scene through SceneSwapper when its processing ends, notifying
 * OnBeforeChangeScene subscribers first.
 */
using UnityEngine;
using Scene_picker;
using System;

[ObsoleteComponent("Ce Component est tout pourri. Check avec un programmeur pour connaitre le nom du nouveau Component qui fait la même chose mais en beaucoup plus mieux.")]
public class PropLoadNextScene : PropModule {

    public Action OnBeforeChangeScene;

    [SceneNamePicker]
    public string sceneName = string.Empty;

    public PropLoadNextScene() { }

    public override string getSummary() {
        return "load une scene";
    }


    protected override void endProcess() {
        base.endProcess();

        // Subscribers are called even when no scene name is set.
        if( OnBeforeChangeScene != null)
            OnBeforeChangeScene();
        
        if( !string.IsNullOrEmpty(sceneName))
            SceneSwapper.swapSceneTimeline(sceneName);
        else
            Debug.LogWarning("prop Load Next Scene has no scene name", gameObject);
    }


    /// <summary>
    /// With an empty scene name the inherited solveNext is not run, so only a module with a scene
    /// set proceeds through the base step.
    /// </summary>
    protected override void solveNext() {
        if(!string.IsNullOrEmpty(sceneName))
            base.solveNext();
    }
}
