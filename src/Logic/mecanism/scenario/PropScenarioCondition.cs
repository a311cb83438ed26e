/*
 * Returns 1 when the nearest PropScenario above this object tracks data, meaning it is tagged
 * DataAsking or DataTracking, and returns 0 otherwise.
 */
using UnityEngine;

public class PropScenarioCondition : Condition
{
	// ----------------------------------------------
	// checkCondition
	// ----------------------------------------------
	public override float checkCondition() {

        PropScenario ps = PropScenario.getScenario(transform);
        if (ps.mustTrackData()) {
            return 1;
        }
        else {
            return 0;
        }
	}
}
