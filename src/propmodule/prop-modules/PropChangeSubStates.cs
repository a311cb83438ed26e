using UnityEngine;

public class PropChangeSubStates : PropModule
{
    // state
    [StateNamePicker(filterInByName = "sub-", removeFromName = "sub-", hierarchyRootSearchingOffset = 0)]
    public string[] subStateName;

    public override string getSummary()
    {
        return ("permet d'activer un ensemble de substate d une state d un prop");
    }

    // pour changer de sub-state dynamiquement
    protected override void launch()
    {
        base.launch();

        // changement de state
        // quand il y'a plusieurs prop
        PropModule[] subs = this.propStateOwner.subs;

        for (int i = 0; i < subs.Length; i++)
        {
            // Names are substring matches. A sub that contains several entries is launched once
            // per entry.
            for (int j = 0; j < this.subStateName.Length; j++)
            {
                // Rechecked before every match. Once the parent prop is no longer at the owner
                // state, no further subs are launched.
                if (!this.propParent.isAtState(this.propStateOwner.name))
                    return;
                
                if (subs[i].name.Contains(this.subStateName[j]))
                {
                    // allow relaunch
                    subs[i].callLaunch();   // call/launch sub state m8 !

                }
            }
        }
    }
}
