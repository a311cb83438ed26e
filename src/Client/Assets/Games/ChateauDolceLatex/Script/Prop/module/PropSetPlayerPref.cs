/*
 * Writes one string value under one key into Unity's player preferences when the module launches.
 */
using UnityEngine;

public class PropSetPlayerPref: PropModule {
	public string key;
	public string value;
	
	
	public override string getSummary(){
		return "set a player pref";
	}
	
	
	protected override void launch(){
		base.launch();
		
		PlayerPrefs.SetString(key,value);
	}
}
