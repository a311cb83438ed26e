/*
 * Asks the nearest PropScenario to preload the next step's scenes, holding the next state until
 * the preload ends only when startChildOnLaunch is off.
 */
using UnityEngine;

public class PropScenarioPreload : PropModule
{
	// init
	// ----------------------------------------------
	public override string getSummary() {
	    return  "indique au scenario qu'il peut lancer le prelaod des scènes suivantes";
	}
	protected override void launch()
	{
		base.launch();

        PropScenario ps = PropScenario.getScenario(transform);
        ps.event_preload(!startChildOnLaunch);
	}
}
