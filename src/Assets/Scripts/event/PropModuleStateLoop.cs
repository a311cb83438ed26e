/*
 * Restarts its state by relaunching the first PropModule on its GameObject whenever it finishes,
 * after the base solveNext() handling. canClean() returns false, so the state is never cleared.
 */
using UnityEngine;

public class PropModuleStateLoop : PropModule {
    #region Members scope (PropModuleCycle)

    private         PropModule[]    mods;

    public PropModuleStateLoop() {
    }
    public override string getSummary() {
        return "relance le module d'index 0 de cette state";
    }
    
    public override void setup() {
        base.setup();
        // Captured once in setup() in component order, so index 0 is the topmost module.
        mods = gameObject.GetComponents<PropModule>();
    }

    protected override bool needDelay() {
        return true;
    }

    protected override void solveNext() {
        base.solveNext();

        if (mods.Length <= 0) {
            Debug.LogError("asking to restart state bu no modules are attached ?");
        }

        mods[0].callLaunch();
    }

    protected override bool canClean() {
        return false;
    }
    #endregion
}
