using UnityEngine;

/// <summary>
/// Permet d'activer/désactiver un ou plusieurs Collider, même inactif au démarrage
/// </summary>
[ObsoleteComponent("Utilisez PropCollider2DSetActive")]
public class PropModColliderActivation : PropModule {

	[System.Serializable]
	private class TargetCollider{
		[SerializeField]
		[ComponentPicker]
		private Collider2D collider; 	//Named on PropModColliderActivation...
		[SerializeField]
		private bool includeChildren;	//Named on PropModColliderActivation...
		[SerializeField]
		private bool activate = true;	//Named on PropModColliderActivation...
		
		/// <summary>
		/// Needs collider assigned in the Inspector; there is no name lookup here.
		/// </summary>
		public void apply(){
			if(includeChildren){
				// true includes inactive children, so colliders disabled at start are reached.
				var colls = collider.GetComponentsInChildren<Collider2D>(true);
				foreach(var coll in colls){
					coll.enabled = activate;
				}
			} else {
				collider.enabled = activate;
			}
		}
	}

	[SerializeField]
	private TargetCollider[] colliders;		//Named on PropModColliderActivation...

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
		// Entries apply in order; a later one wins on a shared collider.
		for(int i = 0; i < colliders.Length; i++){
			colliders[i].apply();
		}
	}
}
