/*
 * On launch, opens or closes the metro UI screen and publishes `metroOffset` as the static
 * `destinationOfMetroOnOpen`. `check` holds the module until the screen's open state matches
 * `show`, then counts down `wait`.
 */
using UnityEngine;

public class PropShowMetro : PropModule
{
    public Vector3 metroOffset = default;
    public static Vector3 destinationOfMetroOnOpen;
    public bool show = true;

    protected float wait = default;
    private UiScreensManager.Screens screen = default;
    private UiScreensManager uism = default;

    public override string getSummary() => "show or hide the metro";
    protected override void launch()
    {
        base.launch();
        wait = 0;
        destinationOfMetroOnOpen = metroOffset;
        screen = UiScreensManager.Screens.metro;
        uism = UiScreensManager.get();
        if (show) { uism.call(screen); }
        else { uism.close(screen.ToString()); }
    }

    protected override bool check()
    {
        if (show && !uism.isOpen(screen))
        {
            return false;
        }
        if (!show && uism.isOpen(screen))
        {
            return false;
        }

        // `launch` sets `wait` to 0, so this countdown only delays if something sets `wait` after
        // launch.
        if (wait > 0)
        {
            wait -= GameTime.deltaTime;
            return false;
        }

        return true;
    }
}
