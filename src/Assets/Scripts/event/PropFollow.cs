/*
 * Copies a target transform's position, rotation or both onto a parent transform on every frame
 * after launch. Names are resolved to transforms in setup(), and the parent falls back to the
 * owning prop's transform at launch. check() always returns false, so the module keeps following
 * until it is stopped.
 */
using UnityEngine;

public class PropFollow : PropModule {
    public PropFollow() {
    }
    public override string getSummary() {
        return "permet a un transform d imiter un autre transform en position OU rotation";
    }
    /// <summary>
    /// Bit flags: 1 copies position, 2 copies rotation, and 3 copies both.
    /// </summary>
    [SerializeField]
    private enum FollowType {
        None = 0,
        Position = 1, // 00001
        Rotation = 1 << 1,  // 00010
    }
    [SerializeField][BitMask(typeof(FollowType))]
    private FollowType followType;

    [ComponentNamePicker(typeof(Transform), true)]
    public string targetName;
    [SerializeField]
    private Transform target;

    private bool canFollow;

    [ComponentNamePicker(typeof(Transform), true)]
    public string parentName;
    public Transform parent;


    /// <summary>
    /// fetch parent, child, connexion and kickstart setup on them.
    /// But doesn't start itself at this point unlike others engines's setups.
    /// </summary>
    public override void setup() {
        base.setup();
        // A name lookup only fills a reference that was left empty in the inspector.
        if (!string.IsNullOrEmpty(targetName) && target == null) {
            target = getPropBaseComponent<Transform>(targetName);
        }

        if (!string.IsNullOrEmpty(parentName) && parent == null) {
            parent = getPropBaseComponent<Transform>(parentName);
        }
    }

    protected override void launch() {
        base.launch();
        canFollow = true;

        if (parent == null) {
            parent = propParent.transform;
        }
    }

    protected override bool check() {
        return false;
    }

    protected override void updateModule() {
        base.updateModule();
        // A missing target is logged on every frame instead of being followed.
        if (target == null) {
            Debug.Log("No Target to Follow in: " + this, gameObject);
        }
        else if (canFollow) {
            Follow();
        }
    }

    private void Follow() {


        // The copies are world-space values rather than offsets, so the parent snaps onto the
        // target.
        if ((followType & FollowType.Position) != 0) {
            parent.position = target.position;
        }
        if ((followType & FollowType.Rotation) != 0) {
            parent.rotation = target.rotation;
        }
        
    }
}
