/*
 * On launch, turns one interactor's interactivity on or off according to activeState.
 */
using UnityEngine;

public class PropInteractorActivation : PropModule 
{
    [ComponentNamePicker(typeof(InteractorBase), true)]
    public string interactorName;
	public InteractorBase interactor;
    public bool activeState = true;

    //-------------------------------------------
    public PropInteractorActivation() { }
    public override string getSummary() { return "permet d'activer ou desactiver un Interactor"; }
    public override void setup()
    {
        base.setup();

        // A non-empty name always replaces the assigned interactor, unlike the other modules,
        // which look up only when the field is null.
        if (!string.IsNullOrEmpty(interactorName))
        {
            interactor = PropBase.getPropBaseComponent<InteractorBase>(this, interactorName);
        }
    }
    protected override void launch()
    {
        base.launch();

        if (interactor != null)
        {
            interactor.setInteractive(activeState);
        }

    }
}
