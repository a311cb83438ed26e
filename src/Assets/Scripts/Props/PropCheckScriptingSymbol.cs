/*
 * Passes only when both hm_showcase and hm_nosplashscreen are false. With the defaults,
 * hm_showcase is true and check never passes.
 */
using UnityEngine;

public class PropCheckScriptingSymbol : PropModule 
{
    public bool hm_nosplashscreen = false;
    public bool hm_showcase = true;

    public PropCheckScriptingSymbol() { }
    public override string getSummary() { return "continue dans la timeline en fonction de la présence des scripting(s) symbol(s)"; }
    protected override bool check()
    {
        if (hm_showcase) return false;
        if (hm_nosplashscreen) return false;

        return true;
    }
}
