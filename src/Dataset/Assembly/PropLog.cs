using UnityEngine;
/// <summary>
/// Génère un log d'erreur dans la console de debug.
/// </summary>
public class PropLog : PropModule {

	public bool isError;
	public bool keepInBuild = false;
	public string logContent = string.Empty;
	private string outputLog = string.Empty;


	/// <summary>
	/// show desc of the prop in the Inspector as a tooltip
	/// </summary>
	/// <returns>The summary.</returns>
	public override string getSummary(){
		return "Génère un log dans la console";
	}

	/// <summary>
	/// Called after an object is instantiated, and after object creation. Prop modules, share their instance and are thought in order of creation.
	/// </summary>
	protected override bool precheck(){
		base.precheck ();
		// Outside the editor, unless keepInBuild, the module removes itself and fails precheck.
		if(!Application.isEditor && !keepInBuild){
			Destroy(this);
			return false;
		}
		return true;
	}
	public override void setup(){
		base.setup();
		// Built once in setup, so the time printed is setup time, not launch time.
		outputLog = "{PropLog} | " + Time.time + " | on " + gameObject.name + " says : <b>" + logContent + "</b>";
	}

	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch(){
		base.launch();
		if (isError) Debug.LogError(outputLog); else Debug.Log(outputLog);
	}


}
