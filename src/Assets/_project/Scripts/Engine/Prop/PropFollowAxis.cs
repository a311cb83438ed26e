/*
 * Each frame, copies the chosen axes of `parent`'s world position onto `target`. `parent` defaults
 * to the prop's own transform at launch. `check` always returns false, so the module keeps
 * following until something else stops it.
 */
using UnityEngine;

public class PropFollowAxis : PropModule
{
    /// <summary>
    /// Flags field: x and y can both be set, and then the target copies both coordinates.
    /// </summary>
    [SerializeField, BitMask(typeof(FollowType))] private FollowType followType = default;
    [SerializeField] private Transform target = default;
    private bool canFollow = default;
    public Transform parent = default;

    [SerializeField]
    private enum FollowType { None = 0, x = 1 << 0, y = 1 << 1 }

    public override string getSummary() => "permet a un transform d imiter un autre transform en position sur un axe";

    protected override void launch()
    {
        base.launch();
        // `updateModule` only calls `Follow` after `launch` has set this flag.
        canFollow = true;
        if (parent == null)
        {
            parent = propParent.transform;
        }
    }
    protected override bool check() => false;


    protected override void updateModule()
    {
        base.updateModule();

        if (target == null)
        {
            // This logs on every update while `target` is unassigned.
            Debug.Log("No Target to Follow in: " + this, gameObject);
            return;
        }

        if (canFollow)
        {
            Follow();
        }
    }

    private void Follow()
    {
        // Each axis is written separately, and the other coordinates come from `target` itself, so
        // z never changes.
        if ((followType & FollowType.x) != 0)
        {
            target.position = new Vector3(parent.position.x, target.position.y, target.position.z);
        }
        if ((followType & FollowType.y) != 0)
        {
            target.position = new Vector3(target.position.x, parent.position.y, target.position.z);
        }
    }
}
