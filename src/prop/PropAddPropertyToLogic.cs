/*
 * Obsolete module that, on launch, adds one property name to every listed MachineLogic, or removes
 * it from each of them when add is false.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// permet d'ajouter/enelever une property a une machine logic
/// </summary>
[ObsoleteComponent("--> PropChangeLogicProperty")]
public class PropAddPropertyToLogic : PropModule
{
	[SerializeField]
	string property;
	[SerializeField]
	MachineLogic[] machines;
	[SerializeField]
	bool add = true;

	public override string getSummary()
	{
		return "(deprecated) ajoute/enleve une property a une machine logic";
	}

	protected override void engineSetupOnce()
	{
		base.engineSetupOnce();
	}

	protected override void launch()
	{
		base.launch();

		// The same name is applied to every machine, in array order.
		if (add)
		{
			for (int i = 0; i < machines.Length; i++)
			{
				machines[i].addProperty(property);
			}
		}
		else
		{
			for (int i = 0; i < machines.Length; i++)
			{
				machines[i].removeProperty(property);
			}
		}
	}
}
