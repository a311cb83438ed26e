/*
 * Throws a prop along a simple ballistic path. At launch the prop is placed at the origin with the
 * initial direction times throwSpeed as velocity. Each update adds downward gravity and moves it
 * until lifeTime seconds have passed. The prop thrown is the one named by propTargetName, else the
 * parent prop.
 */
using UnityEngine;

public class PropThrow: PropModule
{
    protected PropBase prop;

    public Transform origin;
    public Vector3 dir = Vector3.right;
    protected float lifeTimeTimer;
    public float lifeTime = 5;
    public float throwSpeed = 10;
    public float gravityStep = 1;

    private Vector3 initDir;
    public string propTargetName = string.Empty;

    public override string getSummary()
    {
        return "permet de lancer un objet (propTargetName)";
    }

    public override void setup()
    {
        base.setup();
        // An empty name skips the lookup; a failed lookup also falls back to the parent prop
        // below.
        prop = propTargetName.Length > 0 ? PropBase.getPropByName(propTargetName) : null;

        if (prop == null)
        {
            prop = propParent;
        }
        // dir is overwritten with the velocity at launch; this copy keeps each launch starting
        // from the authored direction.
        initDir = dir;
    }

    protected override void launch()
    {
        base.launch();

        prop.transform.position = origin.position;
        lifeTimeTimer = lifeTime;
        dir = initDir * throwSpeed;
    }

    protected override bool check()
    {
        // Passes only once the timer is strictly below zero; movement stops in the same update.
        return lifeTimeTimer < 0;
    }

    protected override void updateModule()
    {
        base.updateModule();

        lifeTimeTimer -= GameTime.deltaTime;

        if (lifeTimeTimer < 0) return;


        // Velocity drops by gravityStep per second, e.g. gravityStep 1 at 0.02 s per frame lowers
        // y speed by 0.02.
        dir += Vector3.down * gravityStep * GameTime.deltaTime;
        prop.transform.position += dir * 1 * GameTime.deltaTime;
    }

    protected override void drawGizmosSelected()
    {
        base.drawGizmosSelected();

        if (origin != null)
        {

            Gizmos.DrawSphere(origin.position, 0.1f);
            // After launch dir holds the velocity, so the gizmo line shows speed, not the authored
            // direction.
            Gizmos.DrawLine(origin.position, origin.position + dir);
        }
    }

}
