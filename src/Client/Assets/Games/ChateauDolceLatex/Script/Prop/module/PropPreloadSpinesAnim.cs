/*
 * Loads skeleton data for a list of Spine assets, one asset per frame, in a coroutine started at
 * launch. The module passes once that coroutine has walked the whole list.
 */
using UnityEngine;
using System.Collections;

using Spine.Unity;
using Spine;

public class PropPreloadSpinesAnim : PropModule {

	public SkeletonDataAsset[] skeletonDataAssets;

	private bool loadingEnded;
	
	protected override void launch(){
		base.launch();
		CoroutineManager.launch(preload());
	}

	private IEnumerator preload() {

		if (skeletonDataAssets == null)
			yield break;
		
		for (int i = 0; i < skeletonDataAssets.Length; i++)
		{
			if (skeletonDataAssets[i] != null)
				skeletonDataAssets[i].GetSkeletonData(false);
			// Yields after every entry, null or not, so the loads are spread over frames.
			yield return 0;
		}

		loadingEnded = true;
	}

	protected override bool check(){
		return loadingEnded;
	}

	public override string getSummary(){
		return "preload anims";
	}
}
