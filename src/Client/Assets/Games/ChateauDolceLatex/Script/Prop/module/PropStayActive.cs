using UnityEngine;

public class PropStayActive: PropModule {
	
	
	public override string getSummary(){
		return "n'ira pas plus loin que ce module, pour garder une state active";
	}

	protected override bool check(){
		// Never passes, so the timeline stops here and the current state stays active.
		return false;
	}
}
