/*
 * Shows or hides a UI element by moving its transform. Hiding parks it at (1000,0,0) and disables
 * any Canvas; showing puts it in front of the camera, at the metro position, or back where build
 * found it. Build caches the target, its position, its Canvas and the nearest InteractionLocker.
 * Launch then tells that locker the resulting visibility.
 */
using UnityEngine;

public class PropUiVisibility : PropModule
{
    public override string getSummary()
    {
        return "permet d'afficher/masquer un element (déplacement du transfort origin <-> loin";
    }

    protected override void build()
    {
        base.build();
        if (this.target == null)
        {
            this.target = base.transform;
        }
        this.originalPosition = this.target.position;
        this.canvas = this.target.GetComponent<Canvas>();
        this._locker = this.target.GetComponent<InteractionLocker>();
        if(_locker==null)_locker = this.target.GetComponentInParent<InteractionLocker>();
        // Both flags can still be set after this error; launch then gives inFrontOfCamera
        // priority.
        if (this.useMetroStaticPosition && this.inFrontOfCamera)
        {
            Debug.LogError("can't have both !");
        }
    }

    protected override void launch()
    {
        base.launch();
        if (this.visible)
        {
            if (this.inFrontOfCamera)
            {
                CameraBase.setupObjectInFrontOfCamera(this.target);
            }
            else if (this.useMetroStaticPosition)
            {
                this.target.position = PropShowMetro.destinationOfMetroOnOpen;
            }
            else
            {
                this.target.position = this.originalPosition;
            }
            if (this.canvas != null)
            {
                this.canvas.enabled = true;
            }
        }
        else
        {
            PropUiVisibility.setHidden(this.target);
            if (this.canvas != null)
            {
                this.canvas.enabled = false;
            }
        }
        // Visibility is read back from the position. Unity's approximate Vector3 equality means a
        // shown target sitting at (1000,0,0) is reported as hidden.
        if(this._locker!=null)this._locker.eventVisibility(target, !PropUiVisibility.isHidden(target));
    }

    public static void setHidden(Transform tr)
    {
        tr.position = Vector3.right * 1000f;
    }

    /// <summary>
    /// Hidden means positioned at the parking spot used by setHidden; no flag is involved.
    /// </summary>
    public static bool isHidden(Transform tr)
    {
        return tr.position == Vector3.right * 1000f;
    }

    public Transform target;

    public bool visible = true;

    public bool inFrontOfCamera;

    [Header("metro ui specific")]
    public bool useMetroStaticPosition;

    protected Vector3 originalPosition;

    protected Canvas canvas;

    protected InteractionLocker _locker = null;
}
