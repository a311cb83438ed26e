using UnityEngine;

/// <summary>
/// Changer le parent du propoBase correspondant au propModule
/// </summary>
public class PropChangeOwnParent : PropModule {
	[SerializeField]
	/// <summary>
	/// named on PropChangeOwnParent
	/// </summary>
	private Transform targetParent;

	/// <summary>
	/// show desc of the prop in the Inspector as a tooltip
	/// </summary>
	/// <returns>The summary.</returns>
	public override string getSummary(){
		return "change parent of the current propbase";
	}

	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch(){
		base.launch();
		if(targetParent == null){
			Debug.LogWarning("No Parent for" + this, gameObject);
			return;
		}
		// Moves the owning prop, not this module's object; SetParent keeps the world position.
		propParent.transform.SetParent(targetParent);
	}
}
