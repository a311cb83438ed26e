using UnityEngine;

/// <summary>
/// Prop to wait an interator to be touched or untouched.
/// Usefull when you wanted to wait a launch click on an interactor for exemple. 
/// </summary>
public class PropInteractorCheckIsTouching : PropModule
{
    public InteractorBase interactor;
    public bool needTouching = true;

    protected override bool check()
    {
        // The current touch state is tested on each check with no edge required, so an interactor
        // already touched at launch passes at once.
        return needTouching ? interactor.isTouching() : !interactor.isTouching();
    }
    public override string getSummary() { return "wait until the interactor is touched (or not, depending of the boolean needTouching)"; }
}
