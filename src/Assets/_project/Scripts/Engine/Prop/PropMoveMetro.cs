/*
 * On launch, stores `destination` in `PropShowMetro`'s static `destinationOfMetroOnOpen` for later
 * readers.
 */
using UnityEngine;

public class PropMoveMetro : PropModule
{
    public Vector3 destination = default;

    public static Vector3 destinationOfMetroOnOpen;

    public override string getSummary() => "Move the metro (toggle visibility with 'PropShowMetro'";

    protected override void launch()
    {
        base.launch();
        PropShowMetro.destinationOfMetroOnOpen = destination;
    }
}
