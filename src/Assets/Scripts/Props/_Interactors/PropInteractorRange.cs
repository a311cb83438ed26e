/*
 * Passes as soon as any assigned interactor's progress reaches range.
 */
using UnityEngine;

[ObsoleteComponent("Utilisez PropEngineRangesCheck")]
public class PropInteractorRange : PropModule 
{
    [SerializeField] InteractorBase[] interactors;
    [Range(0, 1), SerializeField] float range = 1;


    //-------------------------------------------
    public PropInteractorRange() { }
    public override string getSummary() { return "attendre qu'un interacteur soit >= a une valeur specifique"; }
    protected override bool check()
    {
        for (int i = 0; i < interactors.Length; i++)
        {
            // Null entries are skipped. An empty array, or one holding only nulls, never passes.
            if (interactors[i] != null && interactors[i].getProgress() >= range)
            {
                return true;
            }
        }

        return false;
    }
}
