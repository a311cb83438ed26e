using UnityEngine;


/// <summary>
/// change le parent d'un gameObjet/Transform. Assigner le couple ClicTarget : NewParent. Si le target est null, on prend le GameObjet parent.
/// </summary>
public class PropChangeParent : PropModule {

	[SerializeField]
	private Transform target;
	[SerializeField]
	private Transform parent;

	/// <summary>
	/// show desc of the prop in the Inspector as a tooltip
	/// </summary>
	/// <returns>The summary.</returns>
	public override string getSummary(){
		return "change parent of the target";
	}

	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch(){
		base.launch();
		if(parent == null){
			Debug.LogWarning("No Parent for" + this, gameObject);
			return;
		}
		// A null target falls back to the owning prop's transform and keeps it, so later launches
		// reuse that fallback.
		if(target == null){
			target = propParent.transform;
		}
		if(target == null){
			Debug.LogWarning("No Target found for" + this, gameObject);
			return;
		}
		// Assigning parent keeps the target's world position.
		target.parent = parent;
	}
}
