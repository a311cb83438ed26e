using UnityEngine;

public class PropChangeGroupState : PropModule
{
    /**
     * permet de changer tous les prop qui contiennent un nom similaire vers une state demandé
     * exemple : sprit-mkt_forme_gateau_vanille / sprit-mkt_forme_gateau_chocolat
     * **/

    public string propNamePart;
    public string stateName;

    // ----------------------------------------------
    protected PropBase[] props;

    public override string getSummary()
    {
        return("change l'ensemble des prop qui possède le mot clé vers la state demandé");
    }

    public override void setup()
    {
        base.setup();

        // Props are matched once, here. Props that appear after setup are not included until setup
        // runs again.
        this.props = PropBase.getPropsByName(this.propNamePart);

        if (props.Length <= 0)
            Debug.LogError("no props found for " + propNamePart);
    }

    protected override void launch()
    {
        base.launch();

        // Queues the same state name on every matched prop. With no match the loop does nothing.
        for (int i = 0; i < this.props.Length; i++)
        {
            props[i].queueState(this.stateName);
        }
    }
}
