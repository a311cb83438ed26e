/*
 * Waits until FocusManager reports that the game has focus, then ends.
 */
using UnityEngine;

public class PropModFocus : PropModule {
    public PropModFocus() {
    }
    public override string getSummary() {
        return "wait for the game to gain focus";
    }
    protected override bool check() {
        return FocusManager.hasFocus();
    }
    
}
