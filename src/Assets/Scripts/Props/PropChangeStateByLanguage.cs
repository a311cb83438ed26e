/*
 * Queues the configured state when the stored language preference equals compareLangLabel exactly,
 * as a case-sensitive string match.
 */
using UnityEngine;

public class PropChangeStateByLanguage : PropChangeStateByCondition 
{
    public string compareLangLabel = "fr";

    public PropChangeStateByLanguage() {}
    public override string getSummary(){    return "choisir une state en fonction du langage actif";}
    protected override bool conditionValid() { return LocalizationManager.getLanguagePref() == compareLangLabel; }
}
