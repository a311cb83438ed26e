using UnityEngine;

/// <summary>
/// change le texte dans le carton 3d et l'affiche
/// </summary>
public class PropCartonSetupText : PropModule {

	/// <summary>
	/// Carton prop found by name in setup; every later call assumes the lookup succeeded.
	/// </summary>
	protected PropBase _carry;
	protected TextMesh txtMesh;

	public cartonType carton_type = cartonType.click;

	[TextArea]
	public string newText = string.Empty;
	protected int frameWait = 3;

	public enum cartonType{
		timer=0,
		click=1,
		wait_click=2,
		forever=3
	}



	/// <summary>
	/// show desc of the prop in the Inspector as a tooltip
	/// </summary>
	/// <returns>The summary.</returns>
	public override string getSummary(){
		return "changer le texte du carton puis l'afficher";
	}

	public override void setup(){
		base.setup();
		_carry = PropBase.getPropByName("prop-carton");
		if(_carry==null){
			Debug.LogError("no carry for carton");
		}
		txtMesh = _carry.GetComponentInChildren<TextMesh>();
		if(txtMesh == null){
			Debug.LogError("no text mesh ??");
		}
	}


	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch(){
		base.launch();
		txtMesh.text = newText;
		string carrousel = string.Empty;
		// State name is "show-" plus the enum name, e.g. wait_click queues "show-wait_click", so
		// renaming an enum value changes the carton state requested.
		carrousel = "show-"+carton_type.ToString();
		// Every launch restarts the wait at 10 calls of check before the carton's "hide" state is
		// read.
		frameWait = 10;
        Debug.Log("carton is calling : " + carrousel);
		_carry.queueState(carrousel,false);
	}

	/// <summary>
	/// based on a event or the state of an object, check if the prop should change state
	/// </summary>
	protected override bool check(){

		// A forever carton never completes this module.
		if(carton_type == cartonType.forever)return false;

		if(frameWait>0){
			frameWait--;
			return false; //on attends quelques frames de latence pour être sûr que le carton ai bien chargé son état avant de regarder si il a terminé
		}
		if(_carry.isAtState("hide")){
			return true;
		}
		return false;
	}



}
