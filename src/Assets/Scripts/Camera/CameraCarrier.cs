using UnityEngine;

/// <summary>
/// Only one carrier is tracked as active, through the static field. Each update, an enabled carrier
/// sets the camera position and zoom from its own transform.
/// </summary>
public class CameraCarrier : EngineObject
{
	[SerializeField]
	private bool isCarrierEnabled = false;		// ACTIVE ou INACTIVE

	public static CameraCarrier _currentCameraCarrier = null;		// Référence au CameraCarrier actif
	[HideInInspector] public Vector2 shakeOffset = Vector2.zero;	// Offset modifié par le CameraShake


	/// <summary>
	/// Est-ce que CE CameraCarrier est le CameraCarrier ACTIF ?
	/// </summary>
	public bool IS_ACTIVE_CARRIER
	{
		get { return _currentCameraCarrier == this ;}
	}


	private static void setCurrentCarrier( CameraCarrier _currentCameraCarrier )
	{
		CameraCarrier._currentCameraCarrier = _currentCameraCarrier;
	}


	///<summary>
	/// Activation ou désactivation du CameraCarrier.
	/// Fonction à utiliser pour activer ou désactiver le CameraCarrier.
	/// </summary>
	/// <param name="isCarrierEnabled"></param>
	public void setCameraCarrierEnabled( bool isCarrierEnabled )
	{
		// Activation de ce CameraCarrier
		if( isCarrierEnabled )
		{
			// Erreur : CE CameraCarrier est déjà actif ?!
			if( IS_ACTIVE_CARRIER )
			{
				Debug.LogWarning( $"Impossible d'activer le CameraCarrier sur {this.name} car il est déjà actif ?!", this.gameObject );
				return;
			}
			// Turns off whichever carrier was active before, so this one takes over alone.
			disableCarrier(); // L'ancien CameraCarrier actif ne l'est plus
			setCurrentCarrier(this); // On est actif !
		}

		// Désactivation de ce CameraCarrier
		else
		{
			// Erreur : CE CameraCarrier n'est pas actif ?!
			if( !IS_ACTIVE_CARRIER )
			{
				Debug.LogWarning( $"Impossible de désactiver le CameraCarrier sur {this.name} car il n'est pas actif ?!", this.gameObject );
				return;
			}
			setCurrentCarrier(null); // On n'est plus actif !
		}
		
		// Reached only after a real change of state; the early returns leave the flag untouched.
		this.isCarrierEnabled = isCarrierEnabled;
	}


	/// <summary>
	/// Désactivation du CameraCarrier actif
	/// </summary>
	public static void disableCarrier()
	{
		if( _currentCameraCarrier == null ) return;
		_currentCameraCarrier.isCarrierEnabled = false;
		setCurrentCarrier(null);
	}






	//================================================================================

	protected override bool canUpdate()
	{
		return base.canUpdate() && isCarrierEnabled;
	}


	protected override void updateEngine()
	{
		base.updateEngine();

		// Déplacement de la caméra
		CameraBase cameraBase = CameraBase.get();

		if( cameraBase != null )
		{
			// The shake offset is added to the carrier position, and setCameraPosition does not
			// apply zone limits.
			cameraBase.setCameraPosition( (Vector2)(this.transform.position + new Vector3(shakeOffset.x, shakeOffset.y, 0)) );
			// The zoom ratio is the mean of the three scale axes: (1,1,1) gives 1, and (2,2,0.5)
			// gives 1.5.
			cameraBase.setZoomLevel(
				( this.transform.localScale.x + this.transform.localScale.y + this.transform.localScale.z ) / 3f
			);
		}
	}

}
