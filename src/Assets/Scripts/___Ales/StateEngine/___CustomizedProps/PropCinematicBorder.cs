/*
 * Shows or hides cinematic borders through a single CinematicBorders instance, driven by an
 * Animator bool. The menu option icon is hidden while the borders are visible. PropCinematicBorder
 * calls the static show or hide method on launch.
 */
using UnityEngine;
using System;
[Serializable()]
public class CinematicBorders : EngineObject
{
    Animator animator;
    /// <summary>
    /// Set in engineSetupOnce, so the static methods work only after that setup has run.
    /// </summary>
    static CinematicBorders instance = null;
    public static bool isVisible;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        instance = this;
        animator = GetComponent<Animator>();
    }
    public void AnimatorOut(bool flag)
    {
        animator.SetBool("out", flag);
    }
    public static void ShowBorders()
    {
        // The isVisible guard turns a repeated Show or Hide into a no-op, so the animator and the
        // menu icon switch only on a real change.
        if (isVisible)
            return;

        instance.AnimatorOut(true);
        isVisible = true;
        PropMenuOptionIconToggle.hideMenuIconOption();

    }
    public static void HideBorders()
    {
        if (!isVisible)
            return;

        instance.AnimatorOut(false);
        isVisible = false;
        PropMenuOptionIconToggle.showMenuIconOption();

    }
}

public class PropCinematicBorder : PropModule
{
    public enum Action { Show, Hide }

    public Action action;
    public override string getSummary() { return "Permet d'afficher ou de cacher les bordures cinématiques."; }

    protected override void launch()
    {
        base.launch();
        switch (action)
        {
            case Action.Show:
                CinematicBorders.ShowBorders();
                break;
            case Action.Hide:
                CinematicBorders.HideBorders();
                break;
        }
    }
}
