/*
 * On each module update, copies the member transform's position onto this transform, keeping this
 * object's own depth when keepZ is set.
 */
using UnityEngine;

public class PropMemberFollow : PropModule {

	public Transform member;
	public bool keepZ = true;

	public PropMemberFollow() { }

	protected override void launch() {
		base.launch();

        Debug.LogError( "on doit pas utiliser ça ... voir avec louis");
	}

	public override string getSummary() {
		return "(deprecated) permet a ce transform de suivre (position x,y sans depth) un transform";
	}

	protected override void updateModule() {
		base.updateModule();

		// Without a member the update does nothing and the object stays where it is.
		if( member == null) return;

		Vector3 onlyXY = member.position;
        if( keepZ)
            onlyXY.z = transform.position.z;

		transform.position = onlyXY;
	}

    /// <summary>
    /// Always false, so the module never reports itself complete and keeps following.
    /// </summary>
    protected override bool check() {
        return false;
    }
}
