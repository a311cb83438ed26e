/*
 * Waits a time picked at launch by interpolating lerpRange from x to y with the target range's
 * progress. It then counts that time down in game time.
 */
using UnityEngine;

public class PropWaitLerp: PropModule {
	public Vector2 lerpRange = Vector2.zero;
    public EngineRange targetRange;

	protected float waitingTimer;

	public override string getSummary(){
		return "permet de déterminer un temps d'attente a partir d'un EngineRange";
	}

	protected override void launch(){
		base.launch();
        float progress = targetRange.getProgress();
		// Mathf.Lerp clamps progress to 0..1; range (1,3) at progress 0.5 waits 2 seconds.
		waitingTimer = Mathf.Lerp(lerpRange.x, lerpRange.y, progress);
    }
	
	protected override bool check(){
		return waitingTimer <= 0;
	}	
	
	protected override void updateModule(){
		base.updateModule();
		waitingTimer -= GameTime.deltaTime;	
	}
}
