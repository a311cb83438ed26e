/*
 * Shows or hides the loading screen once at launch, using the UiLoading instance fetched at engine
 * setup. The default check() ends the module on its first check.
 */
using UnityEngine;

public class PropLoadingVisibility : PropModule {
    protected                 UiLoading loading;
    public bool show       = true;

    public PropLoadingVisibility() {
    }
    public override string getSummary() {
        return "toggle loading screen";
    }

    protected override void engineSetupOnce() {
        base.engineSetupOnce();
        loading = UiLoading.get();
    }

    protected override void launch() {
        base.launch();
        if (show) {
            loading.show();
        } else {
            loading.hide();
        }
    }
}
