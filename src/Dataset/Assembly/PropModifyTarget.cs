using UnityEngine;
/// <summary>
/// Ajoute dynamiquement une target à un autre prop.
/// </summary>
public class PropModifyTarget : PropModule
{

	/// <summary>
	/// Named on PropModifyTarget...
	/// </summary>
	public PropBase target;
	public PropModuleTarget module;
	public bool add = true;

	/// <summary>
	/// show desc of the prop in the Inspector as a tooltip
	/// </summary>
	/// <returns>The summary.</returns>
	public override string getSummary()
	{
		return "permet d'ajouter ou de retirer un prop d'un tableau de target d'un script basé sur PropModuleTarget";
	}

	/// <summary>
	/// switch the prop into 'doing' state
	/// </summary>
	protected override void launch()
	{
		base.launch();
		// With no module nothing happens; target is passed on as is, even when null.
		if (module != null)
		{
			if (add)
			{
				module.addTarget(target);
			}
			else
			{
				module.removeTarget(target);
			}
		}
	}
}
