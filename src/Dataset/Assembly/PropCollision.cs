using UnityEngine;
/// <summary>
/// Permets d'attendre un état de collision entre deux listes de Colliders.
/// Utilise [Collider2DExtensions]...
/// </summary>
public class PropCollision : PropModule
{

	[System.Serializable]
	private class targetCollider
	{
		/// <summary>
		/// Named on PropCollision
		/// </summary>
		[ComponentNamePicker(typeof(Collider2D), true)]
		public string colliderName;
	}
	[SerializeField]
	/// <summary>
	/// Named on PropCollision
	/// </summary>
	private targetCollider[] logicCollidersNames = new targetCollider[]{};
	[SerializeField]
	private Collider2D[] logicColliders = new Collider2D[]{};
	[SerializeField]
	private Collider2D[] propColliders = new Collider2D[]{};
	[SerializeField]
	private targetCollider[] propCollidersNames = new targetCollider[]{};
	/// <summary>
	/// null means no measurement since launch, so check cannot pass before the first updateModule.
	/// </summary>
	private bool? hasCollision;
	[SerializeField]
	[Tooltip("Attendons-nous un contact ou aucun contact entre les Colliders ?")]
	private bool needColStart = true;

	/// <summary>
	/// show desc of the prop in the Inspector as a tooltip
	/// </summary>
	/// <returns>The summary.</returns>
	public override string getSummary()
	{
		return "Permet d'attendre un état de collision (entre 2 listes de colliders) avant de continuer la timeline";
	}

	public override void setup()
	{
		base.setup();
		// A non-empty name list replaces the direct array entirely; a blank name leaves a null
		// slot.
		if(logicCollidersNames.Length != 0){
			logicColliders = new Collider2D[logicCollidersNames.Length];
			for(var i = 0; i < logicCollidersNames.Length; i++){
				if(!string.IsNullOrEmpty(logicCollidersNames[i].colliderName)){
					logicColliders[i] = PropBase.getPropBaseComponent<Collider2D>(this, logicCollidersNames[i].colliderName);
				}
			}
		}
		if(propCollidersNames.Length != 0){
			propColliders = new Collider2D[propCollidersNames.Length];
			for(var i = 0; i < propCollidersNames.Length; i++){
				if(!string.IsNullOrEmpty(propCollidersNames[i].colliderName)){
					propColliders[i] = PropBase.getPropBaseComponent<Collider2D>(this, propCollidersNames[i].colliderName);
				}
			}
		}
	}

	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch()
	{
		base.launch();
		// Clears the previous run's result so it cannot complete the check early.
		hasCollision = null;
	}

	/// <summary>
	/// update is called when the prop is active
	/// </summary>
	protected override void updateModule()
	{
		base.updateModule();
		// Recomputed on every update, so check sees the state of the latest frame only.
		hasCollision = logicColliders.boundsOverlapsCheck(propColliders, true);
	}

	/// <summary>
	/// based on a event or the state of an object, check if the prop should change state
	/// </summary>
	protected override bool check(){
		// With needColStart false this waits until the two lists stop touching.
		return hasCollision.HasValue && (hasCollision.Value == needColStart);
	}

	/// <summary>
	/// Génère les infos de debug
	/// </summary>
	/// <returns>The string</returns>
	public override string toString(){
		// Text is built on the inherited info field; the return value of the base is not used.
		base.toString();
		info += "\nLOGICS";
		for(var i = 0; i < logicColliders.Length; i++){
			info += "\n  " + logicColliders[i].name + " enabled ? " + logicColliders[i].enabled;
			info += "\n    " + logicColliders[i].bounds;
		}
		info += "\nPROP";
		for(var i = 0; i < propColliders.Length; i++){
			info += "\n  " + propColliders[i].name + " enabled ? " + propColliders[i].enabled;
			info += "\n    " + propColliders[i].bounds;
		}
		// An unmeasured state is shown as false.
		info += "\nhas collision ? " + (hasCollision.HasValue && hasCollision.Value);
		return info;
	}
}
