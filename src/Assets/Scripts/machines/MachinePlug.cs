/*
 * Snaps a plug into a free outlet whose colliders overlap its own. On "release" it scans the
 * outlets found at setup, hands itself to the first free overlapping one, and falls back to the
 * "free" state if it ends up unconnected. On "unplug" it drops its outlet and notifies it. plug()
 * is the only place the connected outlet is set, and it moves the head target onto the outlet's
 * pivot.
 */
using UnityEngine;

public class MachinePlug : MachineLogic
{
    public Transform head;
    public Transform headPositionTarget;
    public Transform colliderPivot;

    protected MachineOutlet[] _outlets;
    protected MachineOutlet _myOutlet;

    Collider2D[] colliders = { };

    public MachineOutlet CONNECTED_OUTLET
    {
        get
        {
            return _myOutlet;
        }
    }

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        // Outlets are collected once at setup, and the scan in solvePlugging only sees these.
        _outlets = FindObjectsOfType<MachineOutlet>();
        colliders = colliderPivot.GetComponentsInChildren<Collider2D>();
    }

    public override void eventSolving(string eventId)
    {
        base.eventSolving(eventId);

        if (eventId == "release")
        {
            solvePlugging();
        }
        else if (eventId == "unplug")
        {
            if (_myOutlet != null)
            {
                // The outlet reference is cleared before the outlet is notified, so the plug
                // already reports no connection while the outlet handles the press.
                MachineOutlet prevOutlet = _myOutlet;
                _myOutlet = null;
                prevOutlet.eventPlugPress(this);
            }
        }
    }

    protected void solvePlugging()
    {
        for (int i = 0; i < _outlets.Length; i++)
        {
            if (_outlets[i] == null) continue;
            // Occupied outlets are skipped. The first free overlapping outlet wins and the loop
            // stops.
            if (_outlets[i].hasSomethingPluggedIn()) continue;

            if (canPlugTo(_outlets[i]))
            {
                _outlets[i].eventPlugRelease(this);
                break;
            }
        }

        // _myOutlet is only assigned in plug(), so if plug() was not reached during the loop the
        // plug returns to "free".
        if (_myOutlet == null)
        {
            _prop.queueState("free");
        }
    }


    public bool canPlugTo(MachineOutlet outlet)
    {
        return Collider2DExtensions.boundsIntersects(outlet.COLLIDERS, colliders, true);
    }

    public void plug(MachineOutlet outlet)
    {
        if (_myOutlet != null)
        {
            // Even after logging, the previous outlet is overwritten.
            Debug.LogError(name + " already have an outlet ??", gameObject);
        }
        _myOutlet = outlet;
        headPositionTarget.position = outlet.outletPivot.position;

        _prop.queueState("plug");
    }

}
