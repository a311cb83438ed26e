/// <summary>
/// Collision event that also requires the input interactor to report full before it counts as
/// valid.
/// </summary>
public class PropEventCollisionInteractor : PropEventCollision
{
	public InteractorBase input;

	protected override bool isEventValid()
	{
		return _propContactCollider != null && input.isFull();
	}
}
