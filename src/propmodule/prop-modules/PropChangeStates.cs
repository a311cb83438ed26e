/*
 * Runs setup and then launch on each PropInfo in infos, optionally skipping entries that name this
 * module's own prop, and reports done through check once the loop ends.
 */
using UnityEngine;



public class PropChangeStates : PropModule
{
    public PropInfo[] infos;

    public bool skipOwnProp;

    // --------------------------------------------

    private bool isdone = false;

    public override string getSummary()
    {
        return ("change la state d un ensemble de prop");
    }

    // pretty much redo the setup
    public override void setup()
    {
        base.setup();

        for (int i = 0; i < this.infos.Length; i++)
        {
            this.infos[i].setup();
        }
    }

    protected override void launch()
    {
        this.isdone = false;

        base.launch();

        for (int i = 0; i < this.infos.Length; i++)
        {
            // With skipOwnProp set, an entry is skipped when "prop-" plus its propName equals
            // propParent's name, for example "door" against "prop-door".
            if (!this.skipOwnProp || "prop-" + this.infos[i].propName != this.propParent.name)
                this.infos[i].launch();
        }

        this.isdone = true;
    }

    protected override bool check()
    {
        return (this.isdone);
    }
}
