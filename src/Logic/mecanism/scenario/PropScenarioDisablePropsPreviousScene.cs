/*
 * On launch, shuts down props, Spine SkeletonAnimator components, or both in every gameplay scene
 * that SceneFetcher reports as not active. Each flag enables one kind independently, so with both
 * false nothing happens. Props are unlinked and then have their state stopped, while animators are
 * only disabled.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PropScenarioDisablePropsPreviousScene : PropModule{
    #region init
    [Header("What to disable")]
    public bool props = false;
    public bool skeletonAnimators = false;
    #endregion

    #region logic
    protected override void launch() {
        base.launch();
        List<HomoScene> scenesGameplay = SceneFetcher.getNonActiveGameplayScenes();

        int disableCount = 0;
        for (int scene_id = 0; scene_id < scenesGameplay.Count; scene_id++) {
            HomoScene hScene = scenesGameplay[scene_id];
            
            var arr_pWithParent = hScene.scene.GetRootGameObjects();
            for (int i = 0; i < arr_pWithParent.Length; i++) {
                // GetComponentsInChildren without arguments skips inactive objects, so components
                // under disabled objects are left untouched.
                if (props) {
                    var list_props = arr_pWithParent[i].GetComponentsInChildren<PropBase>();
                    iterateProps(ref disableCount, list_props);
                }
                if (skeletonAnimators) {
                    var animators = arr_pWithParent[i].GetComponentsInChildren<SkeletonAnimator>();
                    for (int j=0; j<animators.Length; j++){
                        animators[j].enabled = false;
                    } 
                }
            }
        }
    }

    /// <summary>
    /// disableCount is passed by reference and grows by one per prop across all roots and scenes.
    /// </summary>
    void iterateProps(ref int disableCount, PropBase[] list_props) {
        for (int prop_id = 0; prop_id < list_props.Length; prop_id++) {
            
            PropBase prop = list_props[prop_id];

            //unlink le prop qui a grillé n'importe comment
            prop.unlink();

            prop.stopState();

            disableCount++;
        }
    }

    public override string getSummary() {
        return "Disables the props that are not in the active gameplay scene";
    }
    #endregion
}
