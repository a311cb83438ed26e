/*
 * Procedural animation that stores a list of positions and exposes it through PropertyPositions;
 * setPositions replaces the array reference rather than copying the array.
 */
using UnityEngine;
using Interfaces;

public class PropProceduralAnimPositions : PropProceduralAnim, PropertyPositions
{
    public Vector3[] positions;
    Vector3[] PropertyPositions.getPositions() {
        return positions;
    }

    void PropertyPositions.setPositions(Vector3[] newPositions) {
        positions = newPositions;
    }
}
