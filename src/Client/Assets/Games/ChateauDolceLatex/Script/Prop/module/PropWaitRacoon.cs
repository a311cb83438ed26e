/*
 * Counts game time up from zero after launch and passes once it reaches the racoon solver's
 * current result.
 */
using UnityEngine;

public class PropWaitRacoon : PropModule
{
    public RacoonSolver target;

    [HideInInspector]
    public float waitingTimer;



    public override string getSummary()
    {
        return "permet de récup le résultat d'un racoon comme temps d'attente";
    }

    protected override void launch()
    {
        base.launch();
        waitingTimer = 0;
    }

    protected override bool check()
    {
        // The result is read on every check, so a changing result moves the finish line.
        return waitingTimer >= target.getResult();
    }

    protected override void updateModule()
    {
        base.updateModule();
        waitingTimer += GameTime.deltaTime;
    }
}
