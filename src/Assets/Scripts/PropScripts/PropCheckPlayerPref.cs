using UnityEngine;

/// <summary>
/// check la valeur des playerpref
/// </summary>
/// 
public class PropCheckPlayerPref : PropModule {
	public string key;
	public string value;

	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch(){
		base.launch();
		// Seeds a missing key with "none", so a value of "none" matches at once for keys never
		// set.
		if(!PlayerPrefs.HasKey(key)){
			PlayerPrefs.SetString(key,"none");
		}
	}
	/// <summary>
	/// check la valeur des playerpref
	/// </summary>
	/// 
	protected override bool check(){
		// Exact, case-sensitive string comparison, checked on every call.
		return (PlayerPrefs.GetString(key) == value);
	}

	/// <summary>
	/// Get the summary
	/// </summary>
	public override string getSummary(){
		return "tant que les playerpref a pas la valeur demandé = ça bloque";
	}
}
