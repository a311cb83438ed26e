/*
 * On launch, adds qtyToAdd to the target interactor's current progress.
 */
using UnityEngine;

public class PropInteractorAddRange : PropModule 
{
    public InteractorBase target;
    public float qtyToAdd;

    public PropInteractorAddRange() { }
    public override string getSummary() { return "permet de rajouter une valeur a un range d'un interactor"; }
    protected override void launch()
    {
        base.launch();

        target.setProgress(target.getProgress() + qtyToAdd, false);
    }
}
