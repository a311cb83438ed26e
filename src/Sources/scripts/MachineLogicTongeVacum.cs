/*
 * Pulls the nearest molecule toward an interactor as if by suction and checks which one is caught.
 * Each frame aspirating picks the closest enabled molecule within aspirationRange and inside a
 * cone around the interactor's up axis, then moves it toward the interactor with a strength read
 * from a curve. A molecule that gets within grabRange is disabled and further suction stops.
 * Catching targetMolecule queues "done" on the interactor's PropBase; any other molecule is pushed
 * back out by RejectMolecule, which resumes suction when it ends.
 */
using UnityEngine;
using System.Collections;

public class MachineLogicTongeVacum : MachineLogic
{

    public Transform[] moleculesTargets;
    private PropBase[] moleculesProps;

    [Range(0, 3)]
    public int targetMolecule;

    [Header("Aspiration parametres")]
    public float aspirationRange = 2f;
    [Range(0, 360)]
    public float aspirationAngle = 20f;
    
    [Range(0, 5)]
    public float grabRange = 0.1f;

    public InteractorBase intercator;
    private Transform interactorTarget;
    public AnimationCurve AspirationStrengtByDistance;
    private int nearestIndex = -1;

    [Header("checkParameters")]
    public float checkWaitingTime = 0.5f;
    /// <summary>
    /// True from a catch until RejectMolecule finishes; after a correct catch nothing in this class
    /// clears it.
    /// </summary>
    private bool waiting;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();
        interactorTarget = intercator.target;

        moleculesProps = new PropBase[moleculesTargets.Length];
        for (int i = 0; i < moleculesTargets.Length; i++)
        {
            moleculesProps[i] = moleculesTargets[i].GetComponent<PropBase>();
        }

    }

    protected override void updateEngine()
    {
        base.updateEngine();
        if (!waiting)
        {
            aspirating();
        }
    }

    public void aspirating()
    {
        float dMin = aspirationRange;
        Transform nearestMolecule = moleculesTargets[0];
        
        nearestIndex = -1;
        
        for (int i = 0; i < moleculesTargets.Length; i++)
        {
            if (checkState(moleculesProps[i], "disable"))
            {
                continue;
            }
            
            // Distance is measured on x and y only, while the pull below uses the full 3D
            // distance.
            float d = Vector2.Distance(intercator.target.position, moleculesTargets[i].position);
            if (d < dMin)
            {
                dMin = d;
                nearestMolecule = moleculesTargets[i];
                nearestIndex = i;
            }
        }



        if (nearestIndex == -1)
            return;
        
        if (checkState(moleculesProps[nearestIndex], "disable"))
            return;

        if (dMin > aspirationRange)
            return;

        float angle = Vector3.Angle(interactorTarget.up, nearestMolecule.position - interactorTarget.position);

        // The limit is half the angle on each side; e.g. aspirationAngle 20 accepts up to 10
        // degrees off the up axis.
        if (angle > aspirationAngle / 2)
            return;
        
        float distance = Vector3.Distance (interactorTarget.position, nearestMolecule.position);
        // 0 at the interactor and 1 at the range edge, so the curve sets pull strength by
        // closeness.
        float normalisedDistance = Mathf.InverseLerp (0, aspirationRange, distance);
        
        // The step is scaled by deltaTime, so the pull speed does not depend on frame rate.
        Vector3 strenghtVector = (interactorTarget.position - nearestMolecule.position).normalized * AspirationStrengtByDistance.Evaluate(normalisedDistance) * GameTime.deltaTime;

        nearestMolecule.position += strenghtVector;

        if (distance < grabRange)
        {
            moleculesProps[nearestIndex].queueState("disable");
            waiting = true;
            if (nearestIndex == targetMolecule)
            {
                interactorTarget.GetComponentInParent<PropBase>().queueState("done");
            }
            else
            {
                CoroutineManager.launch(RejectMolecule(nearestIndex));
            }
        }
    }

    private bool checkState(PropBase prop, string stateName)
    {
        // When the prop has no current state it is judged by the state it just left.
        if (prop.hasCurrentState())
        {
            return prop.isAtState(stateName);
        }
        else
        {
            return prop.isPreviousState(stateName);
        }
    }

    private IEnumerator RejectMolecule(int moleculeIndex)
    {
        // Waits checkWaitingTime in game time before releasing the molecule.
        yield return null;
        float time = 0;
        while (time < checkWaitingTime)
        {
            yield return null;
            time += GameTime.deltaTime;
        }

        Transform molecule = moleculesTargets[moleculeIndex];
        // The molecule restarts at the interactor and is pushed out along its up axis to 80% of
        // aspirationRange.
        molecule.position = interactorTarget.position;
        Vector3 targetRejectPos = interactorTarget.position + interactorTarget.up * aspirationRange * 0.8f;
        moleculesProps[moleculeIndex].queueState("enable");

        float distance = Vector3.Distance (molecule.position, targetRejectPos);
        while (distance > 0.05f)
        {
            distance = Vector3.Distance(molecule.position, targetRejectPos);
            // Inverted compared with aspirating, so the push uses the curve from the opposite end
            // as the molecule nears its end point; the factor 3 speeds it up.
            float normalisedDistance = 1 - Mathf.InverseLerp (0, aspirationRange, distance);
            Vector3 direction = (targetRejectPos - molecule.position).normalized * AspirationStrengtByDistance.Evaluate(normalisedDistance) * 3f * GameTime.deltaTime ;
            molecule.position += direction;
            yield return null;
        }

        // Cleared only once the molecule is within 0.05 of the end point, which re-enables suction
        // in updateEngine.
        waiting = false;
    }
}
