/*
 * Waits until a rotation interactor has turned through a total angle. Each update adds the
 * absolute change of its angle since the previous update. The module passes when the sum reaches
 * rotationWanted, so turning back and forth also counts. An optional range interactor receives the
 * fraction done, clamped to 0..1.
 */
using UnityEngine;


public class PropWaitRotationDistance : PropModule
{
    [SerializeField]
    [Header("Food Rotation")]
    InteractorRotation interactorRotation;

    [SerializeField]
    InteractorIntermediatePropRange iipr;

    [SerializeField]
    float rotationWanted = 90;
    float rotationCurrent;

    float rotationDelta;

    /// <summary>
    /// Null means no reading yet since launch; the first update only records the angle so an older
    /// angle never adds distance.
    /// </summary>
    float? rotationLastFrame;

    bool _isDone;

    public override string getSummary()
    {
        return "attendre que l interactor rotation ai fait une certaine quantite de rotation";
    }

    protected override void launch()
    {
        base.launch();
        rotationCurrent = 0;
        rotationLastFrame = null;

        _isDone = false;
    }

    protected override void updateModule()
    {
        base.updateModule();
        UpdateProgress();
    }

    protected override bool check()
    {
        return _isDone;
    }

    public override string toString()
    {
        base.toString();
        // Can exceed 1 once more than rotationWanted has been turned.
        info += "\n range: " + rotationCurrent / rotationWanted;
        return info;
    }

    private void UpdateProgress()
    {
        if (rotationLastFrame == null)
        {
            rotationLastFrame = interactorRotation.getAngle();
            return;
        }

        // Absolute value: going from 30 to 50 or from 50 to 30 both add 20.
        rotationDelta = Mathf.Abs((float)rotationLastFrame - interactorRotation.getAngle());
        rotationCurrent += rotationDelta;
        rotationLastFrame = interactorRotation.getAngle();

        if (rotationCurrent >= rotationWanted)
        {
            _isDone = true;
        }

        if(iipr != null)
        {
            iipr.SetProgress(Mathf.Clamp01(rotationCurrent / rotationWanted));
        }
    }
}
