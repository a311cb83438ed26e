/*
 * At launch, enables or disables the assigned UI graphic, such as an Image or Text, to match
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropUiVisibilityElement : PropModule
{
	public MaskableGraphic element;
	public override string getSummary()
	{
		return "toggle un image/text de UI";
	}
	
	public bool visible = true;
	
	protected override void launch()
	{
		base.launch();
		element.enabled = visible;
	}
}
