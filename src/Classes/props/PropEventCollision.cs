/*
 * Tracks contact between logicColliders and propColliders on each engine update and sends
 * eventName to the MachineLogic owning the touched logic collider. ONCE fires on the update the
 * condition becomes true, and FRAME fires on every update while it holds. Subclasses narrow the
 * condition by overriding isEventValid.
 */
using UnityEngine;

public class PropEventCollision : PropEvent
{
	public enum SendEventType
	{
		ONCE,
		FRAME
	}

	public SendEventType type;

	[SerializeField]
	protected Collider2D[] logicColliders = new Collider2D[0];

	[SerializeField]
	protected Collider2D[] propColliders = new Collider2D[0];

	protected bool inEvent;

	protected Collider2D _logicContactCollider;

	protected Collider2D _propContactCollider;

	protected MachineLogic _lastLogicTouched;

	protected override void updateEngine()
	{
		base.updateEngine();
		updateCollidingCollider();
		bool flag = isEventValid();
		// With ONCE, a condition true for three updates fires once, and a later false-then-true
		// fires again.
		if (flag && !inEvent)
		{
			if (type == SendEventType.ONCE)
			{
				onEvent();
			}
			inEvent = true;
		}
		else if (!flag && inEvent)
		{
			inEvent = false;
		}
		if (type == SendEventType.FRAME && inEvent)
		{
			onEvent();
		}
	}

	protected virtual bool isEventValid()
	{
		return _propContactCollider != null;
	}

	protected void updateCollidingCollider()
	{
		// Both contact fields are rewritten on every update, so they reflect only the latest
		// overlap test.
		Collider2DExtensions.boundsIntersects(logicColliders, propColliders, out _logicContactCollider, out _propContactCollider, true);
	}

	protected override void onEvent()
	{
		base.onEvent();
		collisionEvent(_logicContactCollider);
	}

	protected void collisionEvent(Collider2D touched)
	{
		if (touched == null)
		{
			Debug.LogError("Missing touched ref!");
			return;
		}
		// The receiving logic is searched from the touched logic collider upward through its
		// parents.
		_lastLogicTouched = MachineLogic.getLogicInParent(touched.transform);
		if (_lastLogicTouched == null)
		{
			Debug.LogError("no logic on touched object " + touched.name);
			return;
		}
		_lastLogicTouched.onEvent(eventName);
	}

	public bool isInEvent()
	{
		return inEvent;
	}

	public override string toString()
	{
		// Appends contact, logic and state details to the info text built by the base class.
		base.toString();
		if (_propContactCollider == null)
		{
			info += "\n nothing touched";
		}
		else
		{
			info = info + "\n touched collider ? " + _propContactCollider + " of " + _propContactCollider.gameObject.name;
		}
		if (_lastLogicTouched != null)
		{
			info = info + "\n logic = " + _lastLogicTouched.name;
		}
		info = info + "\n event valid ? " + isEventValid();
		info = info + "\n event type : " + type.ToString();
		info = info + "\n isInEvent() ? " + isInEvent() + " | inEvent : " + inEvent;
		return info;
	}
}
