/*
 * On launch, disables the active camera carrier through CameraCarrier's static call.
 */
using UnityEngine;
using DG.Tweening;

public class PropDisableCameraCarrier : PropModule {

	protected override void launch () {
		base.launch ();

        CameraCarrier.disableCarrier();

    }

	public override string getSummary()
	{
		return "disable le carrier si il y en a un";
	}
}
