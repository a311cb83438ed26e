/*
 * Either sets an interactor's freeze flag in launch or waits until that flag equals freeze,
 * depending on freezeGetSet.
 */
using UnityEngine;

public class PropInteractorFreezeGetSet : PropModule 
{
    [SerializeField] InteractorBase interactor;
    [SerializeField] GetSet freezeGetSet;
    [SerializeField] bool freeze;

    [System.Serializable]
    enum GetSet
    {
        Get,
        Set
    }

    //-------------------------------------
    public PropInteractorFreezeGetSet() { }
    public override string getSummary() { return "permet de param ou de lire l'etat freeze d'un interactor"; }
    protected override void launch()
    {
        base.launch();

        // With no interactor, launch only logs, and check in Get mode then passes at once.
        if (interactor == null)
        {
            Debug.Log("No interactor was Set on " + this);
            return;
        }

        if (freezeGetSet == GetSet.Set)
        {
            interactor.setFreeze(freeze);
        }
    }
    protected override bool check()
    {
        if (freezeGetSet == GetSet.Set)
        {
            // Set mode has already applied the value in launch, so nothing is left to wait for.
            return true;
        }
        else
        {
            return interactor == null || interactor.getFreeze() == freeze;
        }
    }
}
