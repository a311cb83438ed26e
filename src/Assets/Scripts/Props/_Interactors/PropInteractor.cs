/*
 * Waits until an interactor is touched, or released when doneOnPress is false. "Touched" means
 * full when waitForRangeFull is set. launch resets the state. updateModule works out completion
 * and sets _done, and check only reports _done.
 */
using UnityEngine;

public class PropInteractor : PropModule 
{
    [ComponentNamePicker(typeof(InteractorBase), true)]
    public string interactorName;
    public InteractorBase interactor;
    /// <summary>
    /// When waitAFrame is set, this counts one updateModule call to skip after launch.
    /// </summary>
    int frame;
    public bool waitForRangeFull;
    public bool waitAFrame = true;
    public bool waitSwitch = true;
    public bool doneOnPress = true;
    /// <summary>
    /// Nonzero while the interactor must first leave the done condition it was already in at
    /// launch.
    /// </summary>
    int _switch;
    bool _done;

    //------------------------------------------
    public PropInteractor() { }
    public override string getSummary() { return "attendre que l'interactor en paramètre soit fini avant de balancer la suite\nCa se base pour l'instant sur le touching et non le fait que l'interactor soit FULL"; }
    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        if (!string.IsNullOrEmpty(interactorName) && interactor == null)
        {
            interactor = PropBase.getPropBaseComponent<InteractorBase>(this, interactorName);
        }
    }
    protected override void launch()
    {
        base.launch();

        if (interactor == null)
        {
            Debug.LogError("interactor of " + name + " (prop : " + propStateOwner.owner.name + ") should not be null here", gameObject);
            return;
        }

        _done = false;
        _switch = 0;
        if (waitSwitch)
        {
            // If the done condition already holds at launch, it has to end and start again before
            // it counts. For example, a finger already down must lift and press again.
            if (doneOnPress && isTouched()) _switch = 1;
            if (!doneOnPress && !isTouched()) _switch = 1;
        }
        if (waitAFrame) frame = 1;
    }
    protected override void updateModule()
    {
        base.updateModule();

        // The skipped frame returns before any input is read.
        if (frame > 0)
        {
            frame--;
            return;
        }
        if (_switch > 0)
        {
            // The switch clears once the interactor leaves the condition it started in.
            if (doneOnPress && !isTouched()) _switch = 0;
            if (!doneOnPress && isTouched()) _switch = 0;
        }
        if (_switch > 0) return;

        if (isTouched() && doneOnPress) setAsDone();
        else if(!isTouched() && !doneOnPress) setAsDone();


    }
    protected  void setAsDone()
    {
        _done = true;
    }
    protected bool isTouched()
    {
        // With waitForRangeFull, "touched" means the range is full rather than the pointer
        // touching it.
        if (waitForRangeFull) return interactor.isFull();
        return interactor.isTouching();
    }
    protected bool isReleased()
    {
        // Mirrors isTouched: empty range or no touch. It is used here only in the debug text.
        if (waitForRangeFull) return interactor.isEmpty();
        return !interactor.isTouching();
    }
    protected override bool check()
    {
        // touching?
        return _done;
    }
    public override string toString()
    {
        base.toString();
        info += "\n (input) touched ?" + isTouched() + ", release?" + isReleased();
        info += "\n continue ? release : " + _switch;
        info += "\n solving on press ? " + doneOnPress;
        if (waitForRangeFull) info += "\n range ? " + interactor.getProgress();
        info += "\n done ? " + _done;
        return info;
    }
}
