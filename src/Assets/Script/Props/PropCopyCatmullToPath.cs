/*
 * Copies the points of a Catmull-Rom path into an InteractorPoints path, optionally reversed, and
 * optionally copies the source transform as well. setup finds any reference that was left empty by
 * its picked name. launch then writes the points, applies the transform and rebuilds the target
 * last.
 */
using HomoMachina;
using System.Linq;
using UnityEngine;

public class PropCopyCatmullToPath : PropModule
{
    [ComponentNamePicker(typeof(PathCatmullRom), true)] public string pathToCopyName;
    public PathCatmullRom pathToCopy;
    [Header("")]
    [ComponentNamePicker(typeof(InteractorPoints), true)] public string targetPathName;
    public InteractorPoints targetPath;
    public bool copyTransform;
    public bool isReversed;

    //--------------------------
    public PropCopyCatmullToPath() { }
    public override string getSummary() { return "Copy the path of a PathCatmullRoom to an interctorPoint"; }
    public override void setup()
    {
        base.setup();

        // A reference set directly in the inspector wins; the name is used only when the field is
        // empty.
        if (pathToCopy == null && !string.IsNullOrEmpty(pathToCopyName))
        {
            pathToCopy = PropBase.getPropBaseComponent<PathCatmullRom>(this, pathToCopyName);
        }
        if (targetPath == null && !string.IsNullOrEmpty(targetPathName))
        {
            targetPath = PropBase.getPropBaseComponent<InteractorPoints>(this, targetPathName);
        }
    }
    protected override void launch()
    {
        base.launch();

        System.Collections.Generic.List<Vector3> p = pathToCopy.path.getPoints().ToList<Vector3>();
        // Reversing the list makes the target run from the source's last point to its first.
        if (isReversed) p.Reverse();
        targetPath.setPoints(p.ToArray());

        if (copyTransform)
        {
            targetPath.transform.position = pathToCopy.transform.position;
            targetPath.transform.rotation = pathToCopy.transform.rotation;
            targetPath.transform.localScale = pathToCopy.transform.localScale;
        }

        // Rebuilt after both the points and the transform are applied, so the rebuild sees the
        // final values.
        targetPath.reBuild();
    }
}
