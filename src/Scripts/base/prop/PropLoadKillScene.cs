/*
 * Module that, once its processing ends, asks SceneSwapper to remove the named scene from the
 * loaded scenes.
 */
using UnityEngine;

[ObsoleteComponent("Ce Component est tout pourri. Check avec un programmeur pour connaitre le nom du nouveau Component qui fait la même chose mais en beaucoup plus mieux.")]
public class PropLoadKillScene : PropModule {

    [Scene_picker.SceneNamePicker]
    public string sceneName = string.Empty;

    public PropLoadKillScene() { }

    public override string getSummary() {
        return "retire une scene des scenes loaded";
    }

    protected override void endProcess() {
        base.endProcess();

        // The removal runs after the base end processing has finished.
        SceneSwapper.removeScene( sceneName);

    }
}
