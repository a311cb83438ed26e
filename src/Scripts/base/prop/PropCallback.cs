/*
 * Lets other code subscribe to onLaunch and be called when this module is launched in its prop's
 * timeline; the callback runs after the base launch.
 */
using UnityEngine;
using System;


public class PropCallback : PropModule {

    public Action onLaunch;

    public PropCallback() {}

    public override string getSummary() {
        return "permet a n'importe qui de se subscribe et d'avoir la callback au moment où ce module est apl dans sa timeline";
    }

    protected override void launch() {
        base.launch();

        if( onLaunch != null)
            onLaunch();

    }
}
