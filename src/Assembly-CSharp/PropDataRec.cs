/*
 * On launch, switches the DataManager's data recording on or off according to record, through a
 * virtual step that subclasses replace. One-time setup also looks up the enclosing PropScenario
 * and logs an error when there is none.
 */
using UnityEngine;

public class PropDataRec : PropModule
{
    public override string getSummary()
    {
        return "permet de toggle le comportement de tracking de data";
    }


    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        this.scenario = this.transform.GetComponentInParent<PropScenario>();
        if (this.scenario == null)
        {
            Debug.LogError("no scenario for this : " + base.GetType());
        }
    }

    protected override void launch()
    {
        base.launch();
        this.solveDataRec();
    }

	virtual protected void solveDataRec()
	{
		DataManager.get ().toggleRecording (record, false);
	}

    private PropScenario scenario;

    public bool record;
}
