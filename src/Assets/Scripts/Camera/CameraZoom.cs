using UnityEngine;

/// <summary>
/// While enabled, it sends sizeRatio to CameraBase on every update.
/// </summary>
public class CameraZoom : EngineObject
{
	//================================================================================
	// member

	protected bool isCameraZoomEnable = false;		// ACTIF ou INACTIF


	/// <summary>
	/// La "Taille" de la Caméra
	/// Varie entre 1% et 1000% [0.01, 10]
	/// </summary>
	[Header("La \"Taille\" de la Caméra")]
	[Header("Varie entre 1% et 1000% [0.01, 10]")]
	[Range(0.01f, 10f)]
	public float sizeRatio = 1f;


	//================================================================================

	/// <summary>
	/// Activation ou désactivation du CameraZoom.
	/// Fonction à utiliser pour activer ou désactiver le CameraZoom.
	/// </summary>
	/// <param name="isCameraZoomEnable"></param>
	public void setCameraZoomEnable( bool isCameraZoomEnable )
	{
		this.isCameraZoomEnable = isCameraZoomEnable;
	}


	//================================================================================

	protected override bool canUpdate()
	{
		return base.canUpdate() && isCameraZoomEnable;
	}

	protected override void updateEngine()
	{
		base.updateEngine();

		CameraBase.get().setZoomLevel( sizeRatio );
	}


	private void OnDrawGizmos()
	{
		// Edit mode only: previews the ortho size on this camera without entering play mode.
		if(!Application.isEditor || Application.isPlaying) return;
		Camera cam = GetComponent<Camera>();
		if(cam != null)
		{
			cam.orthographic = true;
			// A sizeRatio of 2 gives an ortho size of 20.48.
			cam.orthographicSize = CameraBase.computeZoomLevel(sizeRatio);
		}
	}
}
