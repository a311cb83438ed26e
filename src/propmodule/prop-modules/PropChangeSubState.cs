/*
 * On launch, calls callLaunch on each sub module of the owning state whose name contains
 * subStateName.
 */
using UnityEngine;

public class PropChangeSubState : PropModule
{
    [StateNamePicker(filterInByName = "sub-", removeFromName = "sub-",hierarchyRootSearchingOffset = 0)]
    public string subStateName = string.Empty;

    public override string getSummary()
    {
        return ("Permet d'activer la substate d'une state du prop où est attaché ce PropModule");
    }

    // pour changer de sub-state dynamiquement
    protected override void launch()
    {
        base.launch();

        PropModule[] subs = this.propStateOwner.subs;

        for (int i = 0; i < subs.Length; i++)
        {
            // Matching is by substring, so several subs can fire, and an empty subStateName
            // matches every sub.
            if (subs[i].name.Contains(this.subStateName))
            {
                subs[i].callLaunch();   // call/launch sub state m8 !
            }
        }
    }
}
