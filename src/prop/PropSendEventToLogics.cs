/*
 * Sends one named event to each listed MachineLogic. When another module follows this one, the
 * event is sent at launch; otherwise it is sent from solveNext, after the base step has run.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// envoyer un nom d'event a une liste de machine logics
/// </summary>
public class PropSendEventToLogics : PropModule
{

    public bool dontAddToProperty = false;
    public MachineLogic[] logics;
    public string eventName;

    public override string getSummary()
    {
        return "envoyer un event d'un nom spe a une liste de logics";
    }

    protected override void launch()
    {
        base.launch();
        for (int i = 0; i < logics.Length; i++)
        {
            // Null entries are only reported here; solve skips them.
            if (logics[i] == null)
            {
                Debug.LogError("Logic is null on " + name, gameObject);
            }
        }

        if (nextModule != null)
        {
            solve();
        }
    }

    protected override void solveNext()
    {
        base.solveNext();
        if (nextModule == null)
        {
            solve();
        }
    }

    protected void solve()
    {
        for (int i = 0; i < logics.Length; i++)
        {
            // Null or disabled logics are skipped without a message.
            if (logics[i] == null || !logics[i].enabled)
                continue;

            // A logic that is not playing is logged but still receives the event.
            if (!logics[i].isPlaying())
            {
                LogHomo.prop(logics[i].name + " is not playing, can't receive event " + eventName, this);
            }

            logics[i].onEvent(eventName, dontAddToProperty);
        }
    }
}
