using UnityEngine;

public class PropChangeStateRandom : PropModule
{
    /**
     * récup ttes les stats qui contiennent le nom donné en param et apl l'une d'elle au hasard au launch()
     * **/

    [PropNamePicker]
    public string propName = string.Empty;
    public string stateNameFilter = string.Empty;

    protected PropBase propTarget;
    protected PropState[] _states;   // states filtered

    public override string getSummary()
    {
        return ("récup ttes les stats qui contiennent le nom donné en param et apl l'une d'elle au hasard au launch()");
    }

    public override void setup()
    {
        base.setup();

        //  un state est une string commune (name de base) + param
        //        var for extension : pour changer plusieurs fois la même state en changeant les anims / les particules
        //       exemple "state-emotion_fear" "state-emotion_happy", state-emotion_surprise"

        // on setup les states possibles

        if (this.propName.Length > 0)
            this.propTarget = PropBase.getPropByName(this.propName);
        else
            this.propTarget = this.propParent;

        // donc je récup les states que je dois garder pour la suite :

        this._states = (this.propTarget != null) ? this.propTarget.getStatesFiltered(this.stateNameFilter) : new PropState[0];

        // Fewer than two matches is only logged. launch still runs with whatever was found.
        if (this._states.Length <= 1)
        {
            Debug.LogError("Change state random need at least 2 states containing " + this.stateNameFilter + " : on propbase " + this.propName,this.gameObject);
            return;
        }
    }

    protected override void launch()
    {
        base.launch();

        this.changeStateRandom();
    }

    private void changeStateRandom()
    {
        // With no matching state, or no target prop, launch does nothing.
        if (this._states.Length == 0) return;

        // choix du random des states possibles
        PropState state = this._states[Random.Range(0, this._states.Length)];

        // si on a déja le state :
        while (this._states.Length > 1 && state == this.propTarget.getCurrentState())
        {
            // Integer Random.Range excludes the upper bound, so the index stays inside the array.
            state = this._states[Random.Range(0, this._states.Length)];
        }

        this.propTarget.queueState(state.name);
    }
}
