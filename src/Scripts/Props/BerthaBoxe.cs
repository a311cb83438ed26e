/*
 * Box state: done once room equals targetRoom, or once room is -1.
 */
using UnityEngine;

[System.Serializable]
public class BerthaBoxe {
    [HideInInspector]
    public PropBase prop;
    public int room;
    public int targetRoom;

    public bool isDone
    {
        get {
            return room == targetRoom || room == -1;
        }
    }
}
