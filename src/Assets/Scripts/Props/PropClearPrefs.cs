using UnityEngine;

public class PropClearPrefs : PropModule 
{
    public PropClearPrefs() { }
    public override string getSummary() { return "remove all pprefs (only if #debug is active)"; }
    protected override void launch()
    {
        base.launch();
#if DEBUG
        PlayerPrefs.DeleteAll();
#endif
    }
}
