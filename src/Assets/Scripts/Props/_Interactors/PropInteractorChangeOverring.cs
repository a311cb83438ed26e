/*
 * On launch, sets whether the input interactor can override, using the overring flag.
 */
using UnityEngine;

public class PropInteractorChangeOverring : PropModule 
{
    public InteractorBase input;
    public bool overring = true;


    //------------------------------------------
    public PropInteractorChangeOverring() { }

    public override string getSummary()
    {
        return "setup la capacité d'overring d'un input object / interactor";
    }

    protected override void launch()
    {
        base.launch();

        input.setOverringCapacity(overring);
    }
}
