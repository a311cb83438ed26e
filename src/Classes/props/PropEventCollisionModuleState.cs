/// <summary>
/// Collision event valid only while module is at moduleState (CHECK by default), tested before any
/// contact.
/// </summary>
public class PropEventCollisionModuleState : PropEventCollision
{
	public PropModule module;

	public PropModuleState moduleState = PropModuleState.CHECK;

	protected override bool isEventValid()
	{
		if (!module.isAtState(moduleState))
		{
			return false;
		}
		return _propContactCollider != null;
	}
}
