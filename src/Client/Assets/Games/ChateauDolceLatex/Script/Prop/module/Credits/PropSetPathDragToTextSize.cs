/*
 * Sizes a drag path to the height of a group of rendered items and places it at the bottom edge of
 * the orthographic camera view. The child renderers are gathered once at engine setup. Launch then
 * sets the path's second point from the first renderer's height plus the full view height.
 */
using UnityEngine;

public class PropSetPathDragToTextSize : PropModule
{
    public Transform container;
    public InteractorPathDrag path;

    Renderer[] renderers;
    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        // Collected once, so renderers added later are not measured; launch needs at least one
        // entry.
        renderers = container.GetComponentsInChildren<Renderer>();
    }

    protected override void launch()
    {
        base.launch();
        float minY = float.PositiveInfinity;
        float maxY = float.NegativeInfinity;
        for (int i = 0; i < renderers.Length; i++)
        {
            minY = Mathf.Min(minY, renderers[i].bounds.center.y - renderers[i].bounds.extents.y);
            maxY = Mathf.Max(maxY, renderers[i].bounds.center.y + renderers[i].bounds.extents.y);
        }
        Debug.Log("max = " + maxY + "    min = " + minY);

        // Orthographic size is half the view height, so the offset is text height plus one full
        // view, e.g. a 3-unit renderer with size 5 gives 13.
        path.pts[1] = path.pts[0] + new Vector2(0, renderers[0].bounds.size.y + CameraBase.get().cam.orthographicSize * 2);
        // Moves the path's origin down by half the view height, to the bottom edge.
        path.transform.position = new Vector3(0, -CameraBase.get().cam.orthographicSize, 0);
    }

    public override string getSummary()
    {
        return "Adjust the second anchor to a textMeshLenght \nUsed in the credits to display the text";
    }
}
