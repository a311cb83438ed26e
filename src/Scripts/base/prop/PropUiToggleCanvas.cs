/*
 * Module that shows or hides a Canvas on launch, enabling or disabling its BoxCollider2D children
 * together with it.
 */
using UnityEngine;

public class PropUiToggleCanvas : PropModule {

    public Canvas target;


    public bool forceHide;
    public bool forceShow;


    BoxCollider2D[] buttonColliders;

	public PropUiToggleCanvas() { }


    public override string getSummary() {
		return "affiche ou cache un canvas";
	}

    protected override void build() {
		base.build();

	}


    protected override void launch() {
		base.launch();

        // Colliders are cached on the first launch, so colliders added under the canvas later are
        // not toggled.
        if( buttonColliders == null)
            buttonColliders = target.GetComponentsInChildren<BoxCollider2D>( );

        // With both flags set, hide runs and then show, leaving the canvas visible; with neither
        // set, the canvas flips its current enabled state.
        if( forceHide || forceShow) {
            if( forceHide)
                hide( );
            if( forceShow)
                show( );
            return;
        }

        setVisibility( !target.enabled);
    }

    protected void show( ) {
        setVisibility( true);
    }

    protected void hide( ) {
        setVisibility( false);
    }

    protected void setVisibility( bool flag) {
        // Colliders follow the same flag as the canvas, so hidden buttons also stop receiving
        // hits.
        for( int i = 0; i < buttonColliders.Length; i++) {
            buttonColliders[i].enabled = flag;
        }
        target.enabled = flag;
    }
}
