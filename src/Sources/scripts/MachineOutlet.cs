/*
 * Tracks which plug, if any, sits in this outlet and reports changes as prop states. Releasing a
 * plug over a free outlet connects it, tells the plug through plug(this) and queues "replug".
 * Pressing the connected plug disconnects it and queues "unplug"; presses from other plugs are
 * ignored.
 */
using UnityEngine;

public class MachineOutlet : MachineLogic {


	protected MachinePlug[] plugs;
	public  Transform outletPivot;
	public  Transform colliderPivot;
    protected MachinePlug connectedPlug;
    
    private Collider2D[] colliders = new Collider2D[0];

    public Collider2D[] COLLIDERS
    {
        get { return colliders; }
    }

    public MachinePlug CONNECTED_PLUG
    {
        get { return connectedPlug; }
    }


    protected override void setupEachLoading()
	{
		base.setupEachLoading();
		// Re-read on every loading, together with the colliders below.
		plugs = FindObjectsOfType<MachinePlug>();
        colliders = colliderPivot.GetComponentsInChildren<Collider2D>();
    }

	public void eventPlugPress(MachinePlug plug)
	{
		if (connectedPlug == null) {
			return;
		}
		if (connectedPlug != plug) {
			return;
		}
		connectedPlug = null;
		_prop.queueState("unplug");
	}

	public void eventPlugRelease(MachinePlug plug)
	{
		if (connectedPlug != null) {
			return;
		}

		connectedPlug = plug;
		connectedPlug.plug (this);
		_prop.queueState("replug");

	}

	/// <summary>
	/// Sets the plug directly, without queuing a state or calling the plug.
	/// </summary>
	public void setPlug(MachinePlug newPlug)
	{
		connectedPlug = newPlug;
	}

	public bool hasSomethingPluggedIn()
	{
		if (connectedPlug == null)
			return false;

		return true;
	}

	public MachinePlug getPlugged()
	{
		return connectedPlug;
	}

}
