/*
 * At launch, replaces the _MainTex texture on the target renderer's shared material, so every
 * renderer using that material changes. A missing renderer or texture logs an error instead.
 */
using UnityEngine;

public class PropSwitchMaterialTexture : PropModule
{
	public Renderer  targetedRenderer;
	public Texture   newTexture;

	public override string getSummary()
	{
		return "Switch a targeted renderer material texture";
	}
	
	protected override void launch()
	{
		base.launch();
	
		if (targetedRenderer == null || newTexture == null)
		{
			Debug.LogError("SwitchMaterialTexture : Invalid Parameters!");
			return;
		}
		targetedRenderer.sharedMaterial.SetTexture("_MainTex",newTexture);
	}
}
