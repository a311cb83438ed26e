/*
 * Makes a target transform swing toward the orientation of a locator with springy, damped motion,
 * once play has enabled updates. Each frame, the gap between one chosen axis of the two transforms
 * feeds a momentum vector. That vector is damped by drag and added to the same axis of the target,
 * so the target overshoots and settles instead of snapping.
 */
using System;
using UnityEngine;

public class PubTransformRotationMomentum : PropUpdateBehaviour
{
    public enum eTransformAxis
    {
        XAxis,
        YAxis,
        ZAxis
    }

    [Header("La Cible repère")]
    public Transform locator;

    [Header("La Cible qui va être ré-orientée")]
    public Transform target;

    [Header("Paramètres")]
    public eTransformAxis axis;

    [Range(0.01f, 0.99f)]
    public float drag = 0.05f;

    public float momentum = 5f;

    public float reverseMomentumRatio = 0.95f;

    [SerializeField, ReadOnlyInspector]
    private Vector3 rotationMomentum = Vector3.zero;

    protected override void updateBehaviour()
    {
        switch (axis)
        {
            case eTransformAxis.XAxis:
                {
                    // The gap between the two direction vectors is scaled by momentum and frame
                    // time. A gap of (0.2, 0, 0) with momentum 5 and 0.02-second frames adds
                    // (0.02, 0, 0).
                    Vector3 dif = (locator.right - target.right) * momentum * GameTime.deltaTime;
                    // When the pull points against the current swing, reverseMomentumRatio weakens
                    // it. The default 0.95 lets an overshoot carry a little further before it
                    // turns back.
                    if (Vector3.Dot(dif, rotationMomentum) < 0f)
                    {
                        dif *= reverseMomentumRatio;
                    }
                    rotationMomentum += dif;
                    // Drag removes a fixed share on every update, regardless of frame time. With
                    // drag 0.05, the momentum keeps 95 percent per update.
                    rotationMomentum *= (1f - drag);
                    // The setter turns the target so that this axis points along the new vector,
                    // so only the vector's direction counts.
                    target.right += rotationMomentum;
                }
                break;

            // The Y and Z cases repeat the same steps using up and forward.
            case eTransformAxis.YAxis:
                {
                    Vector3 dif = (locator.up - target.up) * momentum * GameTime.deltaTime;
                    if (Vector3.Dot(dif, rotationMomentum) < 0f)
                    {
                        dif *= reverseMomentumRatio;
                    }
                    rotationMomentum += dif;
                    rotationMomentum *= (1f - drag);
                    target.up += rotationMomentum;
                }
                break;

            case eTransformAxis.ZAxis:
                {
                    Vector3 dif = (locator.forward - target.forward) * momentum * GameTime.deltaTime;
                    if (Vector3.Dot(dif, rotationMomentum) < 0f)
                    {
                        dif *= reverseMomentumRatio;
                    }
                    rotationMomentum += dif;
                    rotationMomentum *= (1f - drag);
                    target.forward += rotationMomentum;
                }
                break;

            default:
                break;
        }
    }

}
