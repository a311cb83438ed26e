/*
 * Runs one shared screen fade that other code starts through the static launchTransition. That
 * call places the fade screen at a world point and passes the same point to the fade material as
 * "_CenterPosition". It then queues the inspector-chosen state for the requested fade type on the
 * attached PropBase. When the prop later reports the idle state, eventSolving fires every callback
 * registered since the last idle and clears them. build must run first to set _instance and a
 * per-renderer material copy; unlink clears _instance, after which launchTransition only logs an
 * error.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(PropBase))]
public class MachineLogicSceneTransition : MachineLogic {
	
	/// <summary>
	/// Set in build and cleared in unlink; the static entry point reaches the component only
	/// through this field.
	/// </summary>
	private static MachineLogicSceneTransition _instance;
	
    public MeshRenderer fadeScreen;
    private Material matFadeScreen;

    [StateNamePicker]public string fadeOffState;
    [StateNamePicker]public string fadeOnState;

    [StateNamePicker]public string enableState;
    [StateNamePicker]public string disableState;

    [StateNamePicker]public string handState;
    [StateNamePicker]public string close_to_loupeState;
    [StateNamePicker]public string loupe_to_transparent;

    [StateNamePicker]public string off_fast;
    [StateNamePicker]public string on_fast;

    [StateNamePicker]
    public string idleState = "idle";

    /// <summary>
    /// Each value maps to one state-name field below; a value with no matching case queues nothing
    /// but still registers its callback.
    /// </summary>
    public enum eFadeType {Off, On, enable, disable, hand, close_to_loupe, loupe_to_transparent, off_fast, on_fast}

	/*Those methods are static to avoid exposing instance
	everywhere in the project. This is a singleton pattern*/
    public static void launchTransition(Vector3 worldPosition ,eFadeType fadeType, Action onTransitionComplete)
    {
		if (_instance != null) {
            // Vector3 converts to Vector4 with w = 0, which is the form SetVector takes.
            Vector4 worldPositionV4 = worldPosition;
            _instance.fadeScreen.transform.position = worldPosition;
            _instance.matFadeScreen.SetVector("_CenterPosition", worldPositionV4);
            // Callbacks are combined with +=, so several launches before the next idle event all
            // fire together on that event.
            _instance.onTransitionComplete += onTransitionComplete;
            switch (fadeType)
            {
                case eFadeType.Off:
                    _instance.propBase.queueState(_instance.fadeOffState);
                    break;
                case eFadeType.On:
                    _instance.propBase.queueState(_instance.fadeOnState);
                    break;
                case eFadeType.enable:
                    _instance.propBase.queueState(_instance.enableState);
                    break;
                case eFadeType.disable:
                    _instance.propBase.queueState(_instance.disableState);
                    break;
                case eFadeType.hand:
                    _instance.propBase.queueState(_instance.handState);
                    break;
                case eFadeType.close_to_loupe:
                    _instance.propBase.queueState(_instance.close_to_loupeState);
                    break;
                case eFadeType.loupe_to_transparent:
                    _instance.propBase.queueState(_instance.loupe_to_transparent);
                    break;
                case eFadeType.off_fast:
                    _instance.propBase.queueState(_instance.off_fast);
                    break;
                case eFadeType.on_fast:
                    _instance.propBase.queueState(_instance.on_fast);
                    break;

                default:
                    break;
            }
            
        } else {

			Debug.LogError ("Missing Singleton of type " + typeof(MachineLogicSceneTransition).Name);

		}
    }
	
	/// <summary>
	/// Multicast delegate holding every pending completion callback; eventSolving invokes it once
	/// and then nulls it.
	/// </summary>
	private Action onTransitionComplete;
    private PropBase propBase;

	protected override void build()
	{
		base.build();
		_instance = this;
        propBase = GetComponent<PropBase>();
        // we dup the material to allow multiple fade at the same time (I think)
        matFadeScreen = new Material(fadeScreen.sharedMaterial);
        fadeScreen.sharedMaterial = matFadeScreen;
	}

	public override void eventSolving (string eventId)
	{
        // Only the idle state counts as completion; every other event id is ignored here.
        if (eventId == idleState)
        {
            // Re-queues idle so the prop stays in its resting state before the callbacks run.
            propBase.queueState(idleState);
            if (onTransitionComplete != null)
            {
                onTransitionComplete();
                // Cleared after the call so a later idle does not fire the same callbacks again.
                onTransitionComplete = null;
            }
        }
	}

	public override void unlink()
	{
		base.unlink();
		_instance = null;
	}
}
