/*
 * On launch, asks the nearest PropScenario above this object to advance the scene timeline one
 * step.
 */
using UnityEngine;

public class PropScenarioNextTimeline : PropModule
{
	// init
	// ----------------------------------------------
	public override string getSummary() {
        return "demande la prochaine étape sur la timeline";
    }
    protected override void launch() {
        base.launch();

        PropScenario ps = PropScenario.getScenario(transform);
        ps.event_nextTimeline();
    }
}
