/*
 * A PropWait whose waiting time is a random value in range. It is picked at every launch, or only
 * at the first launch when once is set.
 */
using UnityEngine;

public class PropWaitRandom: PropWait {
	public Vector2 range;
	public bool once;
	protected bool doneOnce;
	
	public override string getSummary(){
		return "meme chose que PropWait mais on peut déterminer un range de valeur aléatoire (une seule fois au lancement ou a chaque fois)";
	}
	
	protected override void launch(){
		if(once){
			if(!doneOnce){
				doneOnce = true;
				solveTime();
			}
		}else{
			solveTime();
		}
		// Runs after the pick so the base launch loads the new time into the timer.
		base.launch();
	}
	
	protected void solveTime(){
		// Float Random.Range includes both ends; the x and y order is not enforced.
		waitingTime = Random.Range(range.x,range.y);
	}

}
