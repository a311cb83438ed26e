/*
 * Maps "pull" and "release" events to prop states chosen by which outlet a plug is in. Each
 * PlugOutletsState pairs one plug with outlet/state entries, and call queues the state of every
 * entry whose outlet equals the plug's current connected outlet. OutletState looks up its target
 * prop by name on first use and keeps it.
 */
using UnityEngine;


public class MachineLogicPhalanges : MachineLogic {

	[System.Serializable]
	public class PlugOutletsState{

		public MachinePlug plug;
		public OutletState[] outletStates = new OutletState[0];
		public void call(){
			for (int i = 0; i < outletStates.Length; i++) {
				// Several entries can name the same outlet; each matching one fires.
				if(plug.CONNECTED_OUTLET == outletStates[i].outlet){
					outletStates[i].call();
				}
			}
		}
	}

	[System.Serializable]
	public class OutletState{

		public MachineOutlet outlet;
		[PropNamePicker(filterInByName="prop-",removeFromName="prop-")]
		public string prop;
		[PropStateNamePicker(filterInByName="state-",removeFromName="state-",propVarName="prop")]
		public string state;
		private PropBase propBase;
		public void call(){
			// Looked up once and cached; if no prop has this name, nothing is queued and the
			// lookup is retried on the next call.
			if (propBase == null) {
				propBase = PropBase.getPropByName (prop);
			}
			if (propBase != null) {
				propBase.queueState (state);
			}
		}
	}

	public PlugOutletsState[] plugOutletsStateEventPull = new PlugOutletsState[0];
	public PlugOutletsState[] plugOutletsStateEventRelease = new PlugOutletsState[0];

	public override void eventSolving (string eventId)
	{
		// Event ids other than "pull" and "release" do nothing.
		switch(eventId){

		case "pull" :
			for (int i = 0; i < plugOutletsStateEventPull.Length; i++) {
				plugOutletsStateEventPull [i].call ();
			}
			break;
		
		case "release" :
			for (int i = 0; i < plugOutletsStateEventRelease.Length; i++) {
				plugOutletsStateEventRelease[i].call ();
			}
			break;

		}
	}

}
