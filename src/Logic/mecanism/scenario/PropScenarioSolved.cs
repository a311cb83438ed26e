/*
 * Clears all sounds through FmodAudioManager, then tells the nearest PropScenario above this
 * object that the puzzle is solved.
 */
using UnityEngine;

public class PropScenarioSolved : PropModule{
    #region init
    public override string getSummary() {
        return "indique au scenario que le puzzle est fini";
    }
    protected override void launch() {
        base.launch();
        FmodAudioManager.get().ClearSounds();

        PropScenario ps = PropScenario.getScenario(transform);
        ps.event_solved();
    }
    #endregion
}
