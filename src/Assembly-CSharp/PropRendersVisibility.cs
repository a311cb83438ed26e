/*
 * At launch, sets enabled on each Renderer in the assigned array to visibility, without
 * null-checking entries.
 */
using UnityEngine;

public class PropRendersVisibility : PropModule
{
	public Renderer[] renders;
	public bool visibility = true;
	public override string getSummary()
	{
		return "setup la visibilité de plusieurs <Renderer>[]";
	}
	
	protected override void launch()
	{
		base.launch();
		for(int i=0; i<renders.Length; i++)
		{
			renders[i].enabled = visibility;
		}
	}
}
