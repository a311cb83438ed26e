/*
 * Asset that stores a chosen animator and its controller, created from the Data asset menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/LastSelectedAnimator")]
public class LastSelectedAnimator : ScriptableObject
{

    public Animator animator;
    public RuntimeAnimatorController controller;

}
