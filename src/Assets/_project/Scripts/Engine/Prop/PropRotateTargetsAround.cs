/*
 * Orbits a list of transforms around a pivot on the z axis by roughly `angle` degrees. A 0..1
 * timer advances at `speed` per second, and each frame rotates every target by
 * `deltaTime·speed·angle`. For example, angle 90 and speed 2 turn at 180°/s for 0.5 s. `check`
 * reports done once the timer reaches 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropRotateTargetsAround : PropModule
{
    [SerializeField] private float angle;
    [SerializeField] private float speed = 1;

    [SerializeField] private Transform pivot = default;
    [SerializeField] private List<Transform> Targets = default;

    [SerializeField] private float rotation_angle = default;
    private bool finishedRotation = default;

    [SerializeField] float rotation_timer = default;

    public override string getSummary() => "orbit autour d un point donne";

    protected override void launch()
    {
        base.launch();
        // With no targets the module finishes immediately.
        if (Targets == null || Targets.Count == 0)
        {
            finishedRotation = true;
            return;
        }

        // Uses Unity's object bool test, so a destroyed pivot also falls back to the prop's own
        // transform.
        if (!pivot)
        {
            pivot = propParent.transform;
        }
        Reset();
    }
    protected override bool check()
    {
        return finishedRotation;
    }

    protected override void updateModule()
    {
        base.updateModule();

        if (!finishedRotation)
        {
            RotateAround();
        }
    }

    private void Reset()
    {
        finishedRotation = false;
        rotation_timer = 0;
    }

    private void RotateAround()
    {
        // Clamps to exactly 1 so the equality test below can detect the end.
        if (rotation_timer + GameTime.deltaTime * speed > 1)
        {
            rotation_timer = 1;
        }
        else
        {
            rotation_timer += GameTime.deltaTime * speed;
        }

        rotation_angle = GameTime.deltaTime * speed * angle;

        for (int i = 0; i < Targets.Count; i++)
        {
            Targets[i].RotateAround(pivot.position, Vector3.forward, rotation_angle);
        }

        if (rotation_timer == 1)
        {
            finishedRotation = true;
        }
    }
}
