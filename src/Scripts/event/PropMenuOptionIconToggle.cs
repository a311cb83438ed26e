/*
 * Queues the show or hide state on the menu option icon prop, then waits until that prop reaches
 * idle or hidden. Showing is skipped while cinematic borders are visible, and the static helpers
 * do the same outside the module lifecycle.
 */
using UnityEngine;

public class PropMenuOptionIconToggle : PropModule {

    public bool     visible = true;

    private PropBase iconProp;
    protected bool   _skip;
    #region IPropModule

    public PropMenuOptionIconToggle() {
    }
    public override string getSummary() {
        return "appelle dans l'écran l'icone pour le menu d'option";
    }

    protected override void engineOnNewData() {
        base.engineOnNewData();
        // The prop is looked up by name once and then cached.
        if (iconProp == null) {
            iconProp = PropBase.getPropByName("prop-menu-top");
        }
    }

    protected override void launch() {
        base.launch();
        // Without the prop nothing is queued, and check() then returns true at once.
        if (iconProp == null) {
            Debug.LogWarning("no top icon prop found ?");
            return;
        }

        if (mustSkip()) {
            end();
            return;
        }

        iconProp.queueState(visible ? "show" : "hide");
    }

    /// <summary>
    /// Only showing is blocked by cinematic borders; hiding always goes ahead.
    /// </summary>
    protected bool mustSkip() {
        return visible && CinematicBorders.isVisible;
    }
    protected override bool check() {
        if (mustSkip()) {
            return true;
        }

        if (iconProp == null) {
            return true;
        }
        if (iconProp.isAtState("idle")) {
            return true;
        }
        if(iconProp.isAtState("hidden")) {
            return true;
        }
        return false;
    }
    #endregion
    public static void showMenuIconOption() {
        PropBase iconProp = PropBase.getPropByName("prop-menu-top");
        // Unlike the module, the static show helper simply returns while the borders are visible.
        if(CinematicBorders.isVisible) {
            return;
        }
        if(iconProp != null) {
            iconProp.queueState("show");
        }
    }
    public static void hideMenuIconOption() {
        PropBase iconProp = PropBase.getPropByName("prop-menu-top");
        if(iconProp != null) {
            iconProp.queueState("hide");
        }
    }
}
