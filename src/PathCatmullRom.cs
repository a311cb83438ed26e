/*
 * Keeps a Path in sync with this object's children, treating each child as a control point: its
 * local position, its local scale as size, and its up axis expressed in this object's local space.
 * The path is built on build and, when isStatic is off, rebuilt during updates whenever this
 * transform or a child collected on the last rebuild reports a change.
 */
using UnityEngine;

namespace HomoMachina
{
    public class PathCatmullRom : EngineObject
    {
        public enum eGizmoType { Off, Simple, Complete };

        public bool isStatic = true;
        [HideInInspector]
        public Path path = new Path();
        Transform[] children = new Transform[0];

        protected override void build()
        {
            base.build();
            updatePath();
        }
        protected override bool canUpdate()
        {
            // Adds the isStatic check to the base condition; a static path returns false here.
            return base.canUpdate() && isStatic == false;
        }
        protected override void updateEngine()
        {
            base.updateEngine();
            bool isNeedUpdate = false;
            if (transform.hasChanged)
            {
                isNeedUpdate = true;
            }
            else
            {
                for (int i = 0; i < children.Length; i++)
                {
                    if (children[i].hasChanged) { isNeedUpdate = true; break; }
                }
            }
            if (isNeedUpdate) { updatePath(); }
        }
        public void updatePath()
        {
            Transform[] childList = new Transform[transform.childCount];
            Vector3[] positions = new Vector3[childList.Length];
            Vector3[] sizes = new Vector3[childList.Length];
            Vector3[] upDirections = new Vector3[childList.Length];
            for (int i = 0; i < transform.childCount; i++)
            {
                childList[i] = transform.GetChild(i);
                positions[i] = childList[i].localPosition;
                sizes[i] = childList[i].localScale;
                upDirections[i] = transform.InverseTransformDirection(childList[i].up);
            }
            children = childList;
            // The cached child list is refreshed on every call, but the path only changes with at
            // least two children; otherwise the previous path stays.
            if (transform.childCount > 1) path.SetPoints(positions, sizes, upDirections);
        }
    }
}
