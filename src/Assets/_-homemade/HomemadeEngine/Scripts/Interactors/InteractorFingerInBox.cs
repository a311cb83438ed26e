/*
 * Moves a set of configured transforms toward points taken from the finger position, clamped
 * inside the rectangle box, which is in world space or in target's local space depending on
 * isLocal. MoveInBox targets chase the clamped point plus an offset. Follow targets chase their
 * starting position plus the finger's distance from the box's lower-left corner. engineSetupOnce
 * must run before updates so that each Target has a transform and a recorded start position.
 */
using UnityEngine;

public class InteractorFingerInBox : InteractorBase {


    [SerializeField] private Target[] targets;
    [SerializeField] private BoxCollider2D col;
    [SerializeField] private Rect box;
    [SerializeField] private bool isLocal;
    /// <summary>
    /// This picks the axis that GetPercentage reports, and None or HeightWidth make it return null.
    /// </summary>
    [SerializeField] private DataProcess dataProcess;

    private enum DataProcess {
        None, Height, Width, HeightWidth
    }

    [System.Serializable]
    private class Target {
        [SerializeField] private ActionType action;
        [SerializeField] private Transform tr;
        private Vector3 destination;
        private Vector3 initPos;
        [SerializeField] private Vector3 spriteCenterOffset;
        [SerializeField] private float followSpeed = 10f;
        [SerializeField] private bool DragTargetHorizontally = true;
        [SerializeField] private bool DragTargetVertically = true;

        /// <summary>
        /// The given transform is used only when none was assigned in the inspector. initPos is
        /// recorded here and is the base for Follow destinations.
        /// </summary>
        public void start(Transform tr) {
            if (this.tr == null)
            {
                this.tr = tr;
            }
            this.initPos = this.tr.position;
        }

        /// <summary>
        /// For Follow, an initPos of (1,1,0) and a pos of (0.5,0.2,0) give a destination of
        /// (1.5,1.2,0). For MoveInBox, pos is the clamped finger point shifted by
        /// spriteCenterOffset.
        /// </summary>
        public void SetDestination(Vector3 pos) {
            switch (action) {
                case ActionType.MoveInBox:
                    this.destination = spriteCenterOffset + pos;
                    break;
                case ActionType.Follow:
                    this.destination = initPos + pos;
                    break;
            }
        }

        public void MoveToDestination() {
            if (tr != null) {
                // A disabled axis copies the current position into the destination, so the lerp
                // leaves that coordinate unchanged.
                if (!DragTargetHorizontally) {
                    destination.x = tr.position.x;
                }
                if (!DragTargetVertically) {
                    destination.y = tr.position.y;
                }
                // Each frame covers the fraction deltaTime*followSpeed of the remaining gap, which
                // eases in: at 60 fps with a speed of 10, that is about a sixth of the gap per
                // frame.
                this.tr.position = Vector3.Lerp(tr.position, destination, Time.deltaTime * followSpeed);
            }
        }

        /// <summary>
        /// Only MoveInBox targets have a gizmo point. Follow targets return null and are not drawn.
        /// </summary>
        public Vector3? GetPosWithOffset() {
            switch (action) {
                case ActionType.MoveInBox:
                    return (spriteCenterOffset + tr.position);
            }
            return null;
        }

        public ActionType getActionType() {
            return action;
        }

        public Vector3 Position() {
            return tr.position;
        }

    }
    private enum ActionType {
        MoveInBox, Follow
    }

    protected override void drawGizmos(bool isSelected){
        base.drawGizmos(isSelected);
        Gizmos.color = Color.green;
        if (targets != null)
        {
            for (int i = 0; i < targets.Length; i++)
            {
                if (targets[i].GetPosWithOffset() != null)
                {
                    Gizmos.DrawSphere(targets[i].GetPosWithOffset().Value, 0.1f);
                }
            }
        }
        Gizmos.color = Color.red;
        // A world-space box is drawn filled. A local box draws its four edges between corners
        // transformed by target, so the outline follows target's position, rotation and scale.
        if (!isLocal)
        {
            Gizmos.DrawCube(box.center, box.size);
        }
        else if(target != null)
        {
            Vector2 a = target.TransformPoint(box.min);
            Vector2 b = target.TransformPoint(new Vector2(box.xMax, box.yMin));
            Vector2 c = target.TransformPoint(new Vector2(box.xMin, box.yMax));
            Vector2 d = target.TransformPoint(box.max);

            Gizmos.DrawLine(a, b);
            Gizmos.DrawLine(a, c);
            Gizmos.DrawLine(d, b);
            Gizmos.DrawLine(d, c);
        }
    }
    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        for (int i = 0; i < targets.Length; i++) targets[i].start(target);
    }

    protected override void update_finger()
    {
        // Each target gets a fresh destination from the mode that matches its action type and then
        // steps toward it in the same frame.
        for (int i = 0; i < targets.Length; i++)
        {
            switch (targets[i].getActionType())
            {
                case ActionType.MoveInBox:
                    targets[i].SetDestination(GetFingerPositionInBox());
                    break;
                case ActionType.Follow:
                    targets[i].SetDestination(GetFingerMovedDistanceInBox());
                    break;
            }
            targets[i].MoveToDestination();
        }
        
    }

    protected Vector3 GetFingerPositionInBox()
    {
        Vector3 mousePos;
        if (!isLocal)
        {
            mousePos = _finger.worldPosition;
        }
        else
        {
            mousePos = target.InverseTransformPoint(_finger.worldPosition);
        }
        // The finger point is clamped to the box edges and flattened to z 0, so MoveInBox
        // destinations never leave the rectangle.
        mousePos.x = Mathf.Clamp(mousePos.x, box.xMin, box.xMax);
        mousePos.y = Mathf.Clamp(mousePos.y, box.yMin, box.yMax);
        mousePos.z = 0;

        return mousePos;
    }

    private Vector3 GetFingerMovedDistanceInBox()
    {
        Vector3 mousePos;
        if (!isLocal)
        {
            mousePos = _finger.worldPosition;
        }
        else
        {
            mousePos = target.InverseTransformPoint(_finger.worldPosition);
        }
        // The result is the offset from the box's minimum corner, within 0 to the width or height:
        // with xMin -1, xMax 1 and a finger at x 3, the x value is 2.
        mousePos.x = Mathf.Clamp(mousePos.x, box.xMin, box.xMax) - box.xMin;
        mousePos.y = Mathf.Clamp(mousePos.y, box.yMin, box.yMax) - box.yMin;
        mousePos.z = 0;

        return mousePos;
    }

    /// <summary>
    /// This gives a 0–1 fraction along the chosen axis: with yMin 0, a height of 4 and a finger at
    /// y 1, Height returns 0.25. It returns null when there is no finger.
    /// </summary>
    public float? GetPercentage()
    {
        if (_finger != null)
        {
            Vector3 mousePos;
            if (!isLocal)
            {
                mousePos = _finger.worldPosition;
            }
            else
            {
                mousePos = target.InverseTransformPoint(_finger.worldPosition);
            }
            switch (dataProcess)
            {
                case DataProcess.Height:
                    float y = Mathf.Clamp(mousePos.y, box.yMin, box.yMax) - box.yMin;
                    return ( y / box.height);
                case DataProcess.Width:
                    float x = Mathf.Clamp(mousePos.x, box.xMin, box.xMax) - box.xMin;
                    return ( x / box.width);
            }
        }
        return null;
    }
}
