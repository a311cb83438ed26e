using UnityEngine;

/// <summary>
/// Target resolution is inherited from PropChangeState. Only solveNext differs, passing prioLevel
/// with the queued state.
/// </summary>
public class PropChangeStatePrio : PropChangeState
{
    /**
     * just like PropChangeState but with additionnal prio Level parameter
     * **/
    public int prioLevel;

    public override string getSummary()
    {
        return ("change la state d un prop (en spécifiant une prio)");
    }

    protected override void solveNext()
    {

        if (this.propTarget != null)
            this.propTarget.queueState(this.stateName, true,this.prioLevel);

        if (this.propTarget != this.propParent)
            base.solveNext(); // call super m8 (change sub state relative to originating object)
    }
}
