/*
 * At launch shows or hides the parent prop's symbol sprite, depending on visibility.
 */
using UnityEngine;

public class PropVisibility: PropModule
{
    public bool visibility = true;
	
	public override string getSummary(){
		return "permet de manipuler la visibilitee de TOUT les spriterender enfants d'un prop";
	}

    protected override void launch()
    {
        base.launch();

        if (visibility)
            propParent.getSymbolSprite().show();
        else
            propParent.getSymbolSprite().hide();
    }
}
