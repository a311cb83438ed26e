using UnityEngine;
/// <summary>
/// Permet d'activer/desactiver plusieurs Collider, même inactif au départ.
/// Si tu as besoin, la même chose avec des noms.
/// </summary>
public class PropColliders2DSetActive : PropModule {

	/// <summary>
	/// Named on PropColliders2DSetActive...
	/// </summary>
	public Collider2D[] targets;
	public bool activate = true;

	/// <summary>
	/// show desc of the prop in the Inspector as a tooltip
	/// </summary>
	/// <returns>The summary.</returns>
	public override string getSummary(){
		return "Permet d'activer/desactiver plusieurs colliders";
	}

	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch(){
		base.launch();
		// Only the listed colliders change, never their children; every entry must be assigned.
		for(var i = 0; i < targets.Length; i++){
			targets[i].enabled = activate;
		}
	}
}
