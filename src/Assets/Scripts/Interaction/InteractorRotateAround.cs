/*
 * Moves targets around a pivot toward the finger, placing each at half its x scale from the pivot
 * and easing its rotation, within minAngle..maxAngle. The resulting signed z angle is stored in
 * _totalAngle.
 */
using UnityEngine;

public class InteractorRotateAround : InteractorRotation
{
	[SerializeField] private Transform[] targets;
	[SerializeField] private Transform pivotPoint;
	[SerializeField] private float offsetAngle;
	[SerializeField] private float minAngle = -180f;
	[SerializeField] private float maxAngle = 180f;
	[SerializeField] private float rotationSpeed = 25f;

	protected override void update_finger ()
	{
		// With no targets listed, the inherited target is rotated instead.
		if (targets.Length == 0)
			RotateAround(target.transform);
		else
		{
			for (int i = 0; i < targets.Length; i++) 
			{
				RotateAround(targets[i]);
			}
		}
	}

	private void RotateAround (Transform target)
	{
		Vector3 nextPos;
		Vector3 dir = _finger.worldPosition - pivotPoint.position;
		dir.z = 0;
		nextPos = pivotPoint.position + (dir).normalized * (target.transform.localScale.x / 2f);

		Vector2 targetDir = pivotPoint.position - nextPos;
		// The angle points from the new position toward the pivot, in -180..180, plus offsetAngle.
		// Outside minAngle..maxAngle, the target is left where it is.
		float angle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;
		angle += offsetAngle;

		if (angle >= minAngle && angle <= maxAngle)
		{
			
			nextPos -= target.position;
			target.position += nextPos;
			target.rotation = Quaternion.Lerp(target.rotation, Quaternion.AngleAxis(angle, Vector3.forward), GameTime.deltaTime * rotationSpeed);

			// Converts the 0..360 euler z to a signed angle, so 350 becomes -10.
			if (target.eulerAngles.z > 180)
				_totalAngle = -(360f - target.eulerAngles.z);
			else
				_totalAngle = target.eulerAngles.z;
		}
			
	}

	protected override void drawGizmos (bool isSelected)
	{
		base.drawGizmos (isSelected);
		if (_finger == null)
			return;
		
		Vector3 dir = _finger.worldPosition - pivotPoint.position;
		dir.z = 0;
		RaycastHit hit;
		if (Physics.Raycast (pivotPoint.position, dir, out hit, 256)) 
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine (pivotPoint.position, hit.point);
		}
			
	}
}
