using UnityEngine;

/// <summary>
/// Permet d'activer/desactiver plusieurs Collider, même inactif au départ.
/// </summary>
public class PropCollider2DSetActive : PropModule {

	[System.Serializable]
	private class TargetCollider{
		/// <summary>
		/// Named on PropCollider2DSetActive...
		/// </summary>
		[SerializeField]
		[ComponentNamePicker(typeof(Collider2D), true)]
		private string colliderName;
		[SerializeField]
		[ComponentPicker]
		private Collider2D collider;
		[SerializeField]
		private bool includeChildren;
		[SerializeField]
		private bool activate = true; 
		
		/// <summary>
		/// Name lookup runs only while no collider is assigned, and its result is stored, so it
		/// resolves once per entry.
		/// </summary>
		public void apply(PropModule owner){
			if(!string.IsNullOrEmpty(colliderName) && collider == null){
				collider = PropBase.getPropBaseComponent<Collider2D>(owner, colliderName);
			}
			if(includeChildren){
				// Passing true also reaches inactive children, which is how colliders disabled at
				// start get switched.
				var colls = collider.GetComponentsInChildren<Collider2D>(true);
				foreach(var coll in colls){
					coll.enabled = activate;
				}
			} else {
				collider.enabled = activate;
			}
		}
	}

	/// <summary>
	/// Named on PropCollider2DSetActive...
	/// </summary>
	[SerializeField]
	private TargetCollider[] colliders = new TargetCollider[]{};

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
		// Entries apply in array order, so a later entry overrides an earlier one on the same
		// collider; an empty array does nothing.
		for(int i = 0; i < colliders.Length; i++){
			colliders[i].apply(this);
		}
	}
}
