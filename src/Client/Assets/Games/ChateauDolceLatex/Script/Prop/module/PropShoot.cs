/*
 * Draws a beam from a cannon. Each update casts a 2D ray from the cannon's end, along the
 * origin-to-end direction, against the given layers. It stretches a TilerDistance to the hit
 * distance and sets an end sprite at the hit point, facing the surface normal. The origin sprite
 * and tiler are placed only while the end sprite shows, i.e. while the ray hits. Everything is
 * hidden after setup, at end of process and on stop. The module passes once the interactor is not
 * touched, and never when alwaysActive is set.
 */
using UnityEngine;

public class PropShoot : PropModule
{
    [SerializeField]
    InteractorBase interactor;

    [SerializeField]
    SpriteRenderer sprite_Origin;

    [SerializeField]
    SpriteRenderer sprite_End;


    private Collider2D end_collider;

    private RaycastHit2D hit;

    [SerializeField]
    Transform cannon_Origin;

    [SerializeField]
    Transform cannon_End;

    [SerializeField]
    public LayerMask layer;

    Vector3 initRot;
    Vector3 dir;

    [SerializeField]
    TilerDistance tilerDistance;

    [SerializeField]
    [Tooltip("Doesn't require interactor touch")]
    bool alwaysActive;

    public override void engineSetupComplete()
    {
        base.engineSetupComplete();
        // Kept so later rotations add to the sprite's authored angle.
        initRot = sprite_Origin.transform.eulerAngles;
        end_collider = sprite_End.GetComponent<Collider2D>();
        toggleEndSymbol(false);

        hideEverything();
    }


    public override string getSummary()
    {
        return "Permet d'afficher un TilerDistance en fonction d un raycast sur la layer donnée en param";
    }

    protected override bool check()
    {
        return !interactor.isTouching() && !alwaysActive;
    }

    protected override void endProcess()
    {
        base.endProcess();
        hideEverything();
    }

    public override void stop()
    {
        base.stop();
        hideEverything();
    }


    protected override void updateModule()
    {
        base.updateModule();

        if (!canUpdate()) return;


        // Recomputed each update so a moving or rotating cannon is followed.
        dir = cannon_End.position - cannon_Origin.position;
        ProcessSpriteEnd();
        if (sprite_End.enabled)
        {
            processTransformTilerSetup();
            processSpriteOrigin();
        }
    }

    protected void hideEverything()
    {
        sprite_Origin.enabled = false;
        toggleEndSymbol(false);
        tilerDistance.SetTilerDistance(0);
    }
    private void processSpriteOrigin()
    {
        // Vector2.Angle is unsigned (0..180); the x sign sets the side, e.g. dir (1,1) with origin
        // left of end gives -45.
        float rotationSignOfset = Mathf.Sign(cannon_Origin.position.x - cannon_End.position.x);
        float zRotDir = Vector2.Angle(Vector2.up, dir) * rotationSignOfset;
        Vector3 newRotation = zRotDir * Vector3.forward + initRot;

        // The origin sprite sits at the cannon's end, where the ray starts.
        sprite_Origin.transform.position = cannon_End.transform.position;
        sprite_Origin.transform.eulerAngles = newRotation;
        sprite_Origin.enabled = true;
    }

    private void ProcessSpriteEnd()
    {
        // Unlimited distance: any collider on the layer mask along the line counts.
        hit = Physics2D.Raycast(cannon_End.position, dir, Mathf.Infinity, layer);

        if (hit.collider != null)
        {
            tilerDistance.SetTilerDistance(hit.distance);
            sprite_End.transform.position = hit.point;
            // Points the end sprite's up axis along the surface normal.
            sprite_End.transform.up = hit.normal;
            toggleEndSymbol(true);
        }
        else
        {
            toggleEndSymbol(false);
        }
    }

    private void processTransformTilerSetup()
    {
        tilerDistance.transform.position = cannon_End.position;
        // Angle from right signed by the vertical direction, e.g. dir (0,-1) gives 90 * -1 = -90
        // degrees.
        tilerDistance.transform.eulerAngles = Vector2.Angle(Vector2.right, dir) * Mathf.Sign(cannon_End.position.y - cannon_Origin.position.y) * Vector3.forward;
    }

    protected void toggleEndSymbol(bool flag)
    {
        // Writes only on a change; the sprite and its collider always switch together.
        if (flag != sprite_End.enabled)
        {
            sprite_End.enabled = flag;
            end_collider.enabled = flag;
        }
    }

    /// <summary>
    /// Shows the latest raycast hit and its normal in the editor.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        if (hit.collider != null)
        {
            Gizmos.DrawLine(cannon_End.position, hit.point);
            Gizmos.DrawRay(hit.point, hit.normal);
        }
    }
}
