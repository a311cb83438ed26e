/*
 * Switches the localization manager to the configured language code when the module launches.
 */
using UnityEngine;

public class PropSetLanguage: PropModule {
	
	public string language_ID = "en";
	
	protected override void launch(){
		base.launch();
		LocalizationManager.manager.setupLanguage(language_ID);
	}
	
	public override string getSummary(){
		return "set the language";
	}
}
