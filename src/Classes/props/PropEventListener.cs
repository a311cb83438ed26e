/// <summary>
/// Module whose check passes only while the referenced collision event is in progress, so the flow
/// waits for contact.
/// </summary>
public class PropEventListener : PropModule
{
	public PropEventCollision evt;

	public override string getSummary()
	{
		return "attend une PropEventCollision avant de continuer";
	}

	protected override bool check()
	{
		if (evt.isInEvent())
		{
			return true;
		}
		return false;
	}
}
