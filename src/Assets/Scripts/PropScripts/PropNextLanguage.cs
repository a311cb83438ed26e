using UnityEngine;

/// <summary>
/// Change la langue du jeu !
/// </summary>
public class PropNextLanguage : PropModule {

	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch(){
		base.launch();
		// Moves to the next language on every launch; each PropDialogue bubble owner rebuilds its
		// text when the language changes.
		LocalizationManager.manager.nextLanguage();
	}

	/// <summary>
	/// show desc of the prop in the Inspector as a tooltip
	/// </summary>
	/// <returns>The summary.</returns>
	public override string getSummary(){
		return "Set the next language";
	}
}
