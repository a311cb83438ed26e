/*
 * Passes while the interactor's progress lies within [minRange, maxRange], ends included.
 */
using System;
using UnityEngine;

[ObsoleteComponent("Utilisez PropEngineRangesCheck")]
public class PropInteractorRangeInBetween : PropModule
{
    [SerializeField] private InteractorBase interactor;
    [Range(0, 1), SerializeField] private float minRange;
    [Range(0, 1), SerializeField] private float maxRange;

    //-------------------------------------------
    public PropInteractorRangeInBetween() { }
    public override string getSummary() { return "attendre qu'un interactor soit compris entre un min et max ([min,max])"; }
    protected override bool check()
    {
        float p = interactor.getProgress();
        // Clamp leaves p unchanged only inside the bounds. For example, with 0.2 and 0.6, p 0.6
        // passes and p 0.61 clamps to 0.6 and fails.
        return Mathf.Clamp(p, minRange, maxRange) == p;
    }
}
