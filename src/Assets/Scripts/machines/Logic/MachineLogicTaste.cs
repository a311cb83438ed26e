/*
 * Runs a treadmill tasting puzzle. An event whose id contains "set_" selects the savor whose index
 * is the id's last character, and each engine update compares every mill's position with the notch
 * that savor wants, feeding the distances into the rangesResults gauges and light states. When
 * every wanted mill rests on its notch, untouched and not moving, the prop goes to "taste-N-ok",
 * all lights turn green, and the savor is cleared until the next set event. savor stores the
 * wanted notch indices in a Vector4, so it addresses at most four mills.
 */
using UnityEngine;

public class MachineLogicTaste : MachineLogic
{

    public EngineRange[] rangesResults;

    [Header("Savors")]
    public savor[] savors;

    public enum savorTypes
    {
        sweet,
        salty,
        crunchy,
        creamy,
    }
    savor currentSavor;
    private InteractorTreadmill[] mills;
    private PropBase[] lights;

    private int currentSavorIndex = -1;

    public const int numberofSprites = 3;



    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        mills = getMills();
        // Four lights, named with suffixes 0 to 3; updateEngine indexes lights by mill index, so
        // it expects no more than four mills.
        lights = new PropBase[4];
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i] = PropBase.getPropByName("light-treadmill-" + i);
        }
    }

    public override void eventSolving(string eventId)
    {
        base.eventSolving(eventId);

        if (eventId.Contains("set_"))
        {
            // Only the last character is parsed, so indices run from 0 to 9; "set_2" selects
            // savors[2].
            currentSavorIndex = int.Parse(eventId[eventId.Length-1]+"");
            currentSavor = savors[currentSavorIndex];
        }
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        if (currentSavor == null) return;

        for (int i = 0; i < mills.Length; i++)
        {
            
            // A negative wanted index marks the mill as unused for this savor; its gauge is left
            // as it is.
            if (currentSavor.getMillWanted(i) < 0) 
                continue;

            currentSavor.actualResult[i] = mills[i].notches[currentSavor.getMillWanted(i)];
            currentSavor.distance[i] = MathTools.getDistanceLoop( mills[i].getProgress(), mills[i].notches[currentSavor.getMillWanted(i)], 1f);
            // Maps the loop distance to the gauge: distance 0 gives 1 × 0.85 + 0.15 = 1, and
            // distance 0.5 gives 0 × 0.85 + 0.15 = 0.15.
            rangesResults[i].setProgress((1f - (currentSavor.distance[i] * 2f))*0.85f + 0.15f,false);
        }
        bool good = true;
        for (int i = 0; i < mills.Length; i++)
        {

            if (currentSavor.getMillWanted(i) < 0)
            {
                lights[i].queueState("off");
                continue;
            }
            
            // On the right notch, a held mill blinks fast and still blocks success; only release
            // with no movement counts.
            if (mills[i].closestNotchIndex == currentSavor.getMillWanted(i) )
            {
                lights[i].queueState(mills[i].isTouching() ? "blink-fast" : "light-green");

                if(mills[i].isTouching() || mills[i].moving)
                    good = false;
            }
            else
            {
                good = false;
                lights[i].queueState(mills[i].isTouching() ? "blink-slow" : "off");
            }
        }

        // good also stays true when the savor uses no mill at all.
        if (good)
        {
            _prop.queueState("taste-" + currentSavorIndex + "-ok");
            foreach (var item in lights)
            {
                item.queueState("light-green");
            }
            // With the savor cleared, updateEngine returns at once until a new set event arrives.
            currentSavor = null;
            return;
        }
    }

    /// <summary>
    /// The light at wrongLight blinks and every other mill's light shows the steady wrong state.
    /// </summary>
    public void setLightsRed(int wrongLight)
    {
        for (int i = 0; i < mills.Length; i++)
        {
            if (i == wrongLight)
                lights[i].queueState("blink-wrong");
            else
                lights[i].queueState("light-wrong");
        }
    }

    /// <summary>
    /// Returns every InteractorTreadmill found under the prop named "inputs".
    /// </summary>
    public static InteractorTreadmill[] getMills()
    {
        PropBase system = PropBase.getPropByName("inputs");
        if (system == null)
            Debug.LogError("no carry for treadmills found");

        return system.gameObject.GetComponentsInChildren<InteractorTreadmill>();
    }
}


[System.Serializable]
public class savor
{
    /// <summary>
    /// Every component defaults to -1, so each mill counts as unused until the inspector sets a
    /// notch index; the int casts in getMillWanted truncate the floats.
    /// </summary>
    public  Vector4 resultWanted = Vector4.one * -1;
    public  float[] actualResult = new float[4];
    public  float[] distance = new float[4];
    public int getMillWanted( int index )
    {
        switch( index )
        {
            case 0:return (int)resultWanted.x;
            case 1:return (int)resultWanted.y;
            case 2:return (int)resultWanted.z;
            case 3: return (int)resultWanted.w;
        }

        return -1;
    }

    /// <summary>
    /// Notch 0 counts as neutral.
    /// </summary>
    public bool isNeutral( int index )
    {
        return getMillWanted(index) == 0;
    }
}
