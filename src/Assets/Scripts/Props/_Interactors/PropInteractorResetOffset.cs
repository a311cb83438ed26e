/*
 * Asks an interactor to reset its pointer offset each time the module launches.
 */
using UnityEngine;

public class PropInteractorResetOffset : PropModule 
{
    public InteractorBase interactor;

    public PropInteractorResetOffset() { }
    public override string getSummary() { return "reset the offset distance between an interacor and the pointer.\nDoesn't work with all interactors, and it must be setuped in the interactor script"; }
    protected override void launch()
    {
        base.launch();
        interactor.resetOffset();
    }
}
