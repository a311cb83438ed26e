/*
 * Waits waitingTime seconds of game time. Launch loads the timer, each update subtracts the
 * frame's delta, and the module passes once the timer is at or below zero.
 */
using UnityEngine;

public class PropWait: PropModule {
    public float waitingTime = 1;

    protected float waitingTimeTimer;
	
	public override string getSummary(){
		return "permet d'attendre X seconds avant de passer à la suite de la timeline (prop modules)";
	}

	protected override void launch(){
		base.launch();
        waitingTimeTimer = waitingTime;
    }
	
	protected override bool check(){
		return waitingTimeTimer <= 0;
	}	
	
	protected override void updateModule(){
		base.updateModule();
		waitingTimeTimer -= GameTime.deltaTime;	
	}

    public override string toString()
    {
        // The base call fills info; the countdown is appended after it.
        base.toString();
        info += "\n" + waitingTimeTimer + " / " + waitingTime;
        return info;
    }

}
