/*
 * Judges timing hits on a group of oscillating props, each found by name and read through its
 * "range-anim-timer" range. On the "check" event, it picks the oscillation that is in
 * "state-forward" and furthest along. It ignores the check when no oscillation qualifies or when
 * progress is below 0.3. Otherwise it disables that oscillation and launches stateOK when progress
 * lies strictly inside validRange, and stateBAD when it does not.
 */
using UnityEngine;

public class MachineLogicHeartGuitarHero : MachineLogic {

    public string oscilationsName;
    PropBase[] oscillations;
    EngineRange[] oscillationsProgress;

    public PropStatePicker stateOK;
    public PropStatePicker stateBAD;


    const float minvalidRange = 0.1f;
    const float maxvalidRange = 1f;

    [MinMaxSlider(minvalidRange, maxvalidRange)]
    public Vector2 validRange = new Vector2(minvalidRange, maxvalidRange);

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        oscillations = PropBase.getPropsByName(oscilationsName);
        oscillationsProgress = new EngineRange[oscillations.Length];

        for (int i = 0; i < oscillations.Length; i++)
        {
            // Every prop with the given name needs a direct child named "range-anim-timer" that
            // carries an EngineRange.
            oscillationsProgress[i] = oscillations[i].transform.Find("range-anim-timer").GetComponent<EngineRange>();
        }
    }

    public override void eventSolving(string eventId) {
        if(eventId == "check") {
            int pickHighestOscillation = getHighestOscillation();
            if (pickHighestOscillation == -1)
                return;
            float item = oscillationsProgress[pickHighestOscillation].getProgress();

            if(item < 0.3f) {
                return;
            }

            oscillations[pickHighestOscillation].queueState("disable-and-wait", false, 0);

            // Both bounds are exclusive. For example, with validRange (0.1, 1), progress exactly 1
            // launches stateBAD.
            if(item > validRange.x && item < validRange.y) {
                stateOK.launch();
            } else {
                stateBAD.launch();
            }
        }
    }

    int getHighestOscillation() {
        float highestTimer = -1;
        int oscillationIndex = -1;

        for(int i = 0; i < oscillationsProgress.Length; i++) {
            // The comparison is strict, so on equal progress the lowest index wins.
            if(oscillations[i].getCurrentState().name == "state-forward" && oscillationsProgress[i].getProgress() > highestTimer) {
                highestTimer = oscillationsProgress[i].getProgress();
                oscillationIndex = i;
            }
        }

        return oscillationIndex;
    }
}
