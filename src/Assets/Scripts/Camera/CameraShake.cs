using UnityEngine;
using System.Collections;

/// <summary>
/// Shakes the camera found through CameraPinchZoom by putting it under a temporary container.
/// </summary>
public class CameraShake : MonoBehaviour
{
	private GameObject _MainCamera;

	/// <summary> Amount of variation in camera position when shaking /// </summary>
	/// <param name="ShakeAmount"></param>
	/// <summary> How long the screen will be shook for /// </summary>
	/// <param name="ShakeTime"></param>
	/// <summary> Multiplier for ShakeTime to determine randomness /// </summary>
	/// <param name="TimeBetweenShakes"></param>
	public void ShakeCam(float ShakeAmount, float ShakeTime, float TimeBetweenShakes)
	{
		if( _MainCamera == null ) _MainCamera = GetMainCamera();

		if( _MainCamera == null ) return;

		CoroutineManager.launch(ShakeCameraProcess(ShakeAmount, ShakeTime, TimeBetweenShakes),
			this);
	}


	private IEnumerator ShakeCameraProcess(float ShakeAmount, float ShakeTime, float TimeBetweenShakes)
	{
		yield return null;

		GameObject _ShakeContainer = new GameObject();
		_ShakeContainer.transform.position = _MainCamera.transform.position;
		Transform _OriginalParent = _MainCamera.transform.parent;
		// The container holds the rest position; offsets are applied around it.
		_MainCamera.transform.SetParent(_ShakeContainer.transform);
			
		float _Timer = ShakeTime;

		while(_Timer > 0)
		{
			yield return null;
			_Timer -= GameTime.deltaTime;

			// Fires when the remaining time crosses a multiple of TimeBetweenShakes, so 0.1 gives
			// about ten jumps per second.
			if(_Timer % TimeBetweenShakes < GameTime.deltaTime)
			{
				// Normalized, so each jump lands exactly ShakeAmount away from rest.
				Vector2 _Offset = Random.insideUnitCircle.normalized * ShakeAmount;

				_MainCamera.transform.position = _ShakeContainer.transform.position +
					new Vector3(_Offset.x, _Offset.y, 0);
			}
		}

		// The camera is restored and reparented before Destroy, otherwise it would be destroyed
		// along with the container.
		_MainCamera.transform.position = _ShakeContainer.transform.position;
		_MainCamera.transform.SetParent(_OriginalParent);
		Destroy(_ShakeContainer);
	}


	public GameObject GetMainCamera()
	{
		CameraPinchZoom _PinchZoom = FindObjectOfType<CameraPinchZoom>();
		return _PinchZoom != null ? _PinchZoom.gameObject : null;
	}
}
