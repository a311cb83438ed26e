/*
 * After the module ends, queues a named state when running in the editor, and otherwise the
 * owner's next state.
 */
using UnityEngine;

public class PropSkipEditor : PropModule
{
    public string state = "";
    public bool disable = false;

    public override string getSummary() => "indique une state a lancé si on est dans l'editeur";

    protected override void build()
    {
        base.build();
        // Outside the editor the override is forced off.
        if (!Application.isEditor) disable = true;
    }

    protected override void endProcess()
    {
        base.endProcess();
        if (state.Length > 0 && !disable)
        {
            propParent.queueState(state, false, 0);
        }
        else
        {
            propParent.queueNextState();
        }
    }
}
