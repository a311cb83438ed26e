/*
 * Checks several interactors' progress against per-interactor comparisons, and ends the module
 * once the share of passing checks meets a threshold. InteractorRangeCheck holds one interactor,
 * comparison and value, and evaluates them through MathTools.comparisonCheck. The module counts
 * the passes on each frame and compares their fraction with thresholdCheck using
 * thresholdComparison.
 */
using System;
using UnityEngine;

#region InteractorRangeCheck scope

/// <summary>
/// Permet d'inspecter un interactor pour lui demander si son range est plus petit, plus grand ou égal a une valeur
/// </summary>
[Serializable]
public class InteractorRangeCheck {
    public InteractorBase         interactor;
    public MathTools.eComparisonType comparison = MathTools.eComparisonType.Equal;
    [Range(0f, 1f)]
    public float                     range      = 1;

    public InteractorRangeCheck(InteractorBase interactor = null, MathTools.eComparisonType comparison = MathTools.eComparisonType.Equal, float range = 1) {
        this.interactor = interactor;
        this.comparison = comparison;
        this.range      = range;
    }

    public bool check() {
        // An unassigned interactor counts as a failed check.
        if (interactor == null) {
            return false;
        }
        return MathTools.comparisonCheck(interactor.getProgress(), comparison, range);
    }
}
#endregion

[ObsoleteComponent("Utilisez PropEngineRangesCheck")]
public class PropInteractorsCheckRange : PropModule {
    #region Members scope

    public InteractorRangeCheck[]       interactorRangeChecks     = new InteractorRangeCheck[0];
    /// <summary>
    /// Applied to the fraction of passing checks, not to any single progress value.
    /// </summary>
    public MathTools.eComparisonType thresholdComparison   = MathTools.eComparisonType.GreaterEqual;
    [Range(0f, 1f)]
    [Tooltip("Le % de retour positif nécessaire pour passer a la suite.")]
    public float                        thresholdCheck          = 1f; // 1f = 100% de retour a true
    #endregion

    #region PropModule

    public override string getSummary() {
        return "Fait un test inférieur/égal/supérieur sur le range de multiple Interactors. " +
               "Continue lorsque la moyenne des tests est supérieur ou égale au seuil indiqué.";
    }

    protected override void engineSetupOnce() {
        base.engineSetupOnce();
        // Setup problems are only logged; the module still runs.
        if (interactorRangeChecks.isNullOrEmpty()) {
            Debug.LogWarning("Tableau vide d'InteractorBase !", this);
        }
        for (int i = 0; i < interactorRangeChecks.Length; i++) {
            if (interactorRangeChecks[i].interactor == null) {
                Debug.LogError("Ref InteractorBase manquante !", this);
            }
        }
    }

    protected override bool check() {
        // Three passing checks out of four give 0.75, which is the value compared with
        // thresholdCheck. The guard below avoids dividing by zero, so with no checks the fraction
        // stays 0.
        float result = 0;
        for (int i = 0; i < interactorRangeChecks.Length; i++) {
            if (interactorRangeChecks[i].check()) {
                result += 1;
            }
        }
        if (interactorRangeChecks.Length > 0) {
            result = result / interactorRangeChecks.Length;
        }
        return MathTools.comparisonCheck(result, thresholdComparison, thresholdCheck);
    }
    #endregion
}
