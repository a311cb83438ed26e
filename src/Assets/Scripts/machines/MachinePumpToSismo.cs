/*
 * Relays events to the sismo prop as states, one pulse at a time. While a pulse runs, only the
 * first incoming event is buffered and later ones are dropped. "pulseComplete" either sends the
 * buffered state or ends the wait.
 */
using UnityEngine;

public class MachinePumpToSismo : MachineLogic
{
    public PropBase sismo;
    private string bufferedState = string.Empty;

    private bool waitingForSismo = false;

    public override void eventSolving(string eventId)
    {
        base.eventSolving(eventId);

        if (eventId == "pulseComplete")
        {
            if (string.IsNullOrEmpty(bufferedState) == false)
            {
                sismo.queueState(bufferedState);
                bufferedState = string.Empty;
                // The wait continues because the buffered state starts a new pulse.
                waitingForSismo = true;
            }
            else
            {
                waitingForSismo = false;
            }
        }
        else
        {
            if (waitingForSismo == false)
            {
                sismo.queueState(eventId);
                waitingForSismo = true;
            }
            else
            {
                if (string.IsNullOrEmpty(bufferedState))
                {
                    bufferedState = eventId;
                }
            }
        }
    }
}
