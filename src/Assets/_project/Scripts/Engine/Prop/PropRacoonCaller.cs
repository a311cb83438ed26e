/*
 * Launching this module launches the assigned `RacoonSolver`.
 */
using UnityEngine;

public class PropRacoonCaller : PropModule
{
    public RacoonSolver target = default;

    public override string getSummary() => "lance le comportement d'un RacoonSolver et injecte le résultat dans le target EngineRange du PropModule";

    protected override void launch()
    {
        base.launch();
        target.launch();
    }
}
