/*
 * Sets interactive on or off for a list of interactors on launch. setup first fills in missing
 * references from their picked names.
 */
using UnityEngine;

public class PropInteractorActivations : PropModule 
{
	[System.Serializable]
	public struct InteractorActivation
	{
        [ComponentNamePicker(typeof(InteractorBase), true)]
        public string interactorName;
		public InteractorBase input;
		public bool activeState;
	}
    public InteractorActivation[] inputs;

    //-------------------------------------------
    public PropInteractorActivations() { }
    public override string getSummary() { return "permet d activer/desactiver un ensemble d interactors"; }
    public override void setup()
    {
        base.setup();

        for (int i = 0; i < inputs.Length; i++)
        {
            if (inputs[i].input == null && !string.IsNullOrEmpty(inputs[i].interactorName))
            {
                // The array element is written by index, so the struct stored in the array is
                // updated and not a copy.
                inputs[i].input = PropBase.getPropBaseComponent<InteractorBase>(this, inputs[i].interactorName);
            }
        }
    }
    protected override void launch()
    {
        base.launch();

        for (int i = 0; i < inputs.Length; i++)
        {
            // Each entry applies its own activeState, in array order.
            inputs[i].input.setInteractive(inputs[i].activeState);
        }
    }
}
