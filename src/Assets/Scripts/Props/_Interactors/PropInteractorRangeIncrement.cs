/*
 * Adds value to an interactor's progress once per launch.
 */
using UnityEngine;

[ObsoleteComponent("Utiliez PropEngineRangeIncrementProgress")]
public class PropInteractorRangeIncrement : PropModule 
{
    [SerializeField] InteractorBase interactor;
    [Range(-1, 1), SerializeField] float value;

    //-------------------------------------------
    public PropInteractorRangeIncrement() { }
    public override string getSummary() { return "Increment a value to the designed interactor range"; }
    protected override void launch()
    {
        base.launch();

        // A missing interactor only logs a warning, and launch returns.
        if (interactor == null)
        {
            Debug.LogWarning("interactor wasn't assigned", gameObject);
            return;
        }

        // A zero value skips the setProgress call entirely.
        if (value == 0)
        {
            return;
        }

        Increment();
    }
    void Increment()
    {
        interactor.setProgress(interactor.getProgress() + value, false);
    }
}
