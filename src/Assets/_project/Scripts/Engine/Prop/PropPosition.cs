/*
 * Sets a prop's world position to a fixed 2D point when launched.
 */
using UnityEngine;

public class PropPosition : PropModule
{
    [PropNamePicker]
    public string propName = string.Empty;
    protected PropBase propTarget = default;
    public Vector2 targetPosition = default;

    public override string getSummary() => "permet de mettre un prop a une position donne en world";

    public override void setup()
    {
        base.setup();
        // An empty name targets the prop that owns this module.
        propTarget = propName.Length > 0 ? PropBase.getPropByName(propName) : propParent;
    }

    protected override void launch()
    {
        // The position is applied before `base.launch` runs.
        setupPosition(targetPosition);
        base.launch();
    }

    public void setupPosition(Vector2 pos)
    {
        // Converting Vector2 to Vector3 sets z to 0.
        propTarget.transform.position = pos;
    }
}
