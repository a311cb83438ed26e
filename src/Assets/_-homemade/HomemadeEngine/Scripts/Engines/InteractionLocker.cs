/*
 * Keeps one shared list of the lockers that are currently visible, in the order they arrived, so
 * an interaction can ask whether another locker is blocking it. Visibility events add or remove
 * the instance, and unlinking removes it as well.
 */
using UnityEngine;
using System.Collections.Generic;

public class InteractionLocker : EngineObject {
    protected static List<InteractionLocker> lockingList = new List<InteractionLocker>();

    /// <summary>
    /// The instance is added only when absent, so repeated visible events never create duplicates
    /// and its first arrival sets its place in the order.
    /// </summary>
    public void eventVisibility(Transform target, bool newStateIsVisible){
        if (newStateIsVisible) {
            if (lockingList.IndexOf(this) < 0) {
                lockingList.Add(this);
            }
        } else {
            if (lockingList.IndexOf(this) > -1) {
                lockingList.Remove(this);
            }
        }
    }

    public override void unlink(){
        base.unlink();
        if (lockingList.IndexOf(this) > -1) {
            lockingList.Remove(this);
        }
    }

    public static string getDisplayListToString(){
        string str = "[lockers list]";
        for (int i = 0; i < lockingList.Count; i++) {
            str += "\n   - " + lockingList[i].name;
        }
        return str;
    }

    // is anything locking ? except `filter`
    public static bool isSomethingLocking(InteractionLocker filter){
        // Only the newest locker decides the answer against filter: with the list [A, B], filter B
        // gives false, while filter A gives true because B arrived after it.
        if (lockingList.Count > 0) {
            if (lockingList.Count == 1 && lockingList[0] == filter){
                return false;
            }
            if (lockingList[lockingList.Count - 1] == filter){ // filter last, nobody arrived after
                return false;
            }
            return true;
        }
        return false;
    }

}
