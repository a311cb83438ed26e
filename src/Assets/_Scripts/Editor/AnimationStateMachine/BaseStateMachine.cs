/*
 * Shared base for the animator state behaviours, holding an animator, its controller, editor GUI
 * state and one static shared record.
 */
using UnityEngine;

public class BaseStateMachine : StateMachineBehaviour
{
    [ScriplableObjectScenePicker]
    public Animator animator;
    [HideInInspector]
    public RuntimeAnimatorController controller;
    [HideInInspector]
    public bool showGUI = false;
    [HideInInspector]
    public Object selectedObject;

    public static LastSelectedAnimator lastAnimator;
}
