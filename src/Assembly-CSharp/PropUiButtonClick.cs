/*
 * At launch, invokes the target button's onClick listeners as if the button were clicked. Does
 * nothing when no target is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropUiButtonClick : PropModule
{
	public Button target;
	public override string getSummary()
	{
		return "simuler un click utilisateur";
	}
	
	protected override void launch()
	{
		base.launch();
		if (target==null) return;
		target.onClick.Invoke ();
	}
}
