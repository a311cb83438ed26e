/*
 * Enables or disables a `RacoonUpdate` on launch, chosen by `setAsActive`.
 */
using UnityEngine;

public class PropRacoonToggle : PropModule
{
    [ComponentNamePicker(typeof(RacoonUpdate), true)]
    public string targetName;
    public RacoonUpdate target;
    public bool setAsActive = default;

    public override string getSummary() => "active/desactive un RacoonUpdate";

    public override void setup()
    {
        base.setup();

        // A non-empty name always replaces the `target` reference, even one assigned in the
        // inspector.
        if (!string.IsNullOrEmpty(targetName))
        {
            
            target = PropBase.getPropBaseComponent<RacoonUpdate>(this, targetName);
        }
    }

    protected override void launch()
    {
        base.launch();
        target.toggle(setAsActive);
    }
}
