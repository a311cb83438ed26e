/*
 * On launch, calls toggle on each sub of the owning state whose name contains any entry of
 * subStateName.
 */
using UnityEngine;

public class PropToggleSubStates : PropModule
{
    [StateNamePicker(filterInByName = "sub-", removeFromName = "sub-", hierarchyRootSearchingOffset = 0)]
    public string[] subStateName;

    public override string getSummary()
    {
        return("Permet d'activer un ensemble de sub-state d'une state d'un prop");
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
            for (int j = 0; j < this.subStateName.Length; j++)
            {
                // A sub whose name contains two of the entries gets toggle called twice.
                if (subs[i].name.Contains(this.subStateName[j]))
                    subs[i].toggle();
            }
        }
    }
}
