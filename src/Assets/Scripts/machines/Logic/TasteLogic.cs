/*
 * Coordinates the TasteRecette recipes in the scene. treadSnap is registered on each mill's onSnap
 * so that every recipe reacts when a mill snaps, and the machine counts as done once all recipes
 * are done. Static helpers find the treadmills under "inputs" and the lightbulb props.
 * TasteAtlasMillData links a mill number to the notch a recipe wants on it.
 */
using System.Linq;
using UnityEngine;

public class TasteLogic : MachineLogic
{
    private TasteRecette[] recettes;
    InteractorTreadmill[] _mills;

   

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        _mills = getMills();

        if (_mills.Length <= 0)
            Debug.LogError("no mills ...");

        for (int i = 0; i < _mills.Length; i++)
        {
            _mills[i].onSnap += treadSnap;
        }

        // Recipes are looked up after the snap handlers are registered; until then recettes is
        // null, which isDone treats as not done.
        recettes = FindObjectsOfType<TasteRecette>();

    }
    protected void treadSnap( InteractorTreadmill mill )
    {
        for (int i = 0; i < recettes.Length; i++)
        {
            recettes[i].solveSnapMill(mill);
        }
    }

    public override bool isDone()
    {
        if (recettes == null)
            return false;

        // An empty recipe set never counts as done.
        if (recettes.Length <= 0)
            return false;

        for (int i = 0; i < recettes.Length; i++)
        {
            if (!recettes[i].isDone())
                return false;
        }

        return true;
        
    }
    public override string toString()
    {
        base.toString();

        if (recettes == null)
            return info;

        info += "\n[RECETTES]";

        for (int i = 0; i < recettes.Length; i++)
        {
            info += recettes[i].toString();
        }

        return info;
    }

    public static InteractorTreadmill[] getMills()
    {
        PropBase system = PropBase.getPropByName("inputs");
        if (system == null)
            Debug.LogError("no carry for treadmills found");

        return system.gameObject.GetComponentsInChildren<InteractorTreadmill>() ;
    }

    public static PropBase[] getLights()
    {
        return PropBase.getPropsByName("lightbulb-");
    }

    
}

[System.Serializable]
public class TasteAtlasMillData
{
    public int millIdx;
    public int notchIndex;
    protected InteractorTreadmill _mill;
    protected InteractorTreadmill[] _mills;

    public void setup()
    {
        PropBase system = PropBase.getPropByName("inputs");

        // Takes the first treadmill whose name contains "input-" plus millIdx; the match is by
        // substring, so "input-1" also matches "input-12", and ties go to child order.
        _mill = system.GetComponentsInChildren<InteractorTreadmill>().FirstOrDefault(x => x.name.Contains("input-" + millIdx));

        if (_mill == null)
            Debug.LogError("no mill");
    }

    /// <summary>
    /// Converts the stored notch index into that mill's notch position.
    /// </summary>
    public float getNotchValue()
    {
        return _mill.notches[notchIndex];
    }

    public InteractorTreadmill getMill()
    {
        return _mill;
    }
}
