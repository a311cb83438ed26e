/*
 * Starts a scene fade transition and waits for its completion callback.
 */
using UnityEngine;

/// <summary>
/// A Prop that launch a Transition fade or reset to change scene / scene step
/// </summary>
public class PropFadeTransition : PropModule
{
    //-----------------------------------------------
    public Transform fadeCenterPosition;
    public MachineLogicSceneTransition.eFadeType fadeType;

    [SerializeField, ReadOnlyInspector]
    private bool isTransitionComplete;

    protected override void launch()
    {
        base.launch();

        // The flag is cleared before each launch, so a replayed module waits for its own
        // transition.
        isTransitionComplete = false;
        // Without a transform, the fade centers one unit in front of the camera, along its forward
        // vector.
        Vector3 pos = (fadeCenterPosition != null) ? fadeCenterPosition.position : (CameraBase.get().transform.position + CameraBase.get().transform.forward);
        MachineLogicSceneTransition.launchTransition(pos, fadeType, onTransitionComplete);
    }

    /// <summary>
    /// Becomes true only after onTransitionComplete has been called by the transition.
    /// </summary>
    protected override bool check()
    {
        return isTransitionComplete;
    }

    private void onTransitionComplete()
    {
        isTransitionComplete = true;
    }

    public override string getSummary()
    {
        return "De/Active le fade au noir pour les transitions inter-scenes.\nSi la transform n'est pas attribué, le fade se fera au centre de l'écran";
    }
}
