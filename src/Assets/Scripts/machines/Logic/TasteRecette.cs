/*
 * One recipe: datas names the mills it uses and the notch each must rest on, while every other
 * mill must sit at its neutral notch. Each update computes a progress fraction and a light state,
 * and solveSnapMill, called by TasteLogic on each snap, pushes that progress into the EngineRange.
 * The recipe is done once the range reaches 1, after which the "inputs" prop goes to "found" and
 * the recipe's light turns on. datas must be set up first, because hasMill and the validity checks
 * compare against their mills.
 */
using UnityEngine;

public class TasteRecette : MachineLogic
{
    protected PropBase _inputs;
    protected EngineRange _range;
    protected PropBase _light;
    protected InteractorTreadmill[] _mills;
    public TasteAtlasMillData[] datas;
    protected float progress = 0;
    protected int recetteIdx = -1;
    public float rangeSpeed = 1f;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        //setup datas
        for (int i = 0; i < datas.Length; i++)
        {
            datas[i].setup();
        }

        //get inputs            
        _inputs = PropBase.getPropByName("inputs");

        if (_inputs == null)
            Debug.LogError("no prop for inputs found");

        //get mills
        _mills = TasteLogic.getMills();

        if (_mills.Length <= 0)
            Debug.LogError("no mills");


        // The light is chosen by the last character of this object's name: "recette-2" uses
        // "lightbulb-2", so only single-digit suffixes work.
        _light = PropBase.getPropByName("lightbulb-" + base.name[base.name.Length - 1]);
        _range = base.gameObject.GetComponent<EngineRange>();
      
        _range.setSpeed(rangeSpeed);

        

    }

    /// <summary>
    /// The range only receives progress here, when a mill snaps, so it moves in steps at snap time
    /// rather than every frame. The push happens even for mills this recipe does not use.
    /// </summary>
    public void solveSnapMill(InteractorTreadmill mill)
    {
        _range.setProgress(progress);

        // Wrong feedback is sent only when the snapped mill belongs to this recipe and sits on its
        // target.
        if (!hasMill(mill))
            return;

        if (!isMillValid(mill))
            return;

        bool callWrong = false;
       
        // Then every mill that is not at its neutral notch and is either foreign to the recipe or
        // off its target gets the wrong feedback.
        for (int i = 0; i < _mills.Length; i++)
        {
            callWrong = false;
            if (!hasMill(_mills[i]))
            {
                if (!_mills[i].isAtNeutralNotch())
                    callWrong = true;
            }
            else if (!isMillValid(_mills[i]))
            {
                if ( !_mills[i].isAtNeutralNotch())
                    callWrong = true;
            }

            if (callWrong)
                callWrongFeedback(_mills[i]);
          
        }
    }

    protected override void updateEngine()
    {
        base.updateEngine();

        // Checking the light state makes the done transition run only once.
        if (isDone() && !_light.isAtState("light-on"))
        {
            _inputs.queueState("found");
            _light.queueState("light-on");

            return;
        }
        if (isDone())
            return;

        solveProgressData();             
        

    }

    public void solveProgressData()
    {
        // Each recipe mill is worth one unit, plus one extra unit for all other mills being
        // neutral; with two datas, total is 3.
        int totalProgress = datas.Length + 1;
        int currentProgress = 0;

        bool found = false;
        bool touching = false;
        bool empties = true;
        bool wrongTouch = false;
        
        for (int i = 0; i < _mills.Length; i++)
        {
            InteractorTreadmill mill = _mills[i];
            if (hasMill(mill))
            {
                bool valid = isMillValid(mill);

                if (mill.isTouching())
                {
                    touching = true;
                    if (valid)
                        found = true;  
                }

                  
                if (valid)
                    currentProgress ++;
            }
            else
            {
                if (!mill.isAtNeutralNotch())
                    empties = false;

                if (mill.isTouching())
                    wrongTouch = true;
                
            }
            
           
        }

        // The extra unit is granted only when every recipe mill is already valid; two valid mills
        // plus neutral others give 3/3 = 1.
        if (empties && currentProgress == totalProgress - 1)
            currentProgress++;

        progress = (currentProgress * 1f) / (totalProgress * 1f);
     
        // Priority goes: touching a foreign mill, then touching recipe mills with none of them
        // valid, then touching a valid one, else off.
        if (wrongTouch)
            _light.queueState("blink-wrong");
        else if (touching && !found)
            _light.queueState("blink-slow");
        else if (touching && found)
            _light.queueState("blink-fast");
        else
            _light.queueState("light-off");


    }

    /// <summary>
    /// Reads the mill's number from its name suffix and sends "wrong" to the prop named
    /// "treadmill-N", if that prop exists.
    /// </summary>
    public void callWrongFeedback(InteractorTreadmill mill)
    {
        if (!mill.isAtNeutralNotch())
        {
            string[] stringSplit = mill.name.Split('-');
            int millIdx = int.Parse(stringSplit[stringSplit.Length - 1]);
            PropBase propWrong = PropBase.getPropByName("treadmill-" + millIdx);
            if (propWrong != null)
                propWrong.queueState("wrong");
        }
    }

    protected void solveWrongFeedback()
    {
        for (int i = 0; i < _mills.Length; i++)
        {
            for (int j = 0; j < datas.Length; j++)
            {
                if (_mills[i] == datas[j].getMill())
                    continue;
            }
        }
    }

    protected bool allTreadNotTouching()
    {
        for (int i = 0; i < _mills.Length; i++)
        {
            if (_mills[i].isTouching())
                return false;
        }

        return true;
    }

    /// <summary>
    /// A recipe mill is valid when its progress lies strictly within 0.1 of its target notch, so
    /// with a target of 0.5, 0.45 passes and 0.6 fails. Any other mill is valid only at its neutral
    /// notch.
    /// </summary>
    public bool isMillValid( InteractorTreadmill mill)
    {
        int idx = getMillIndex(mill);

        if (idx >= 0 )
        {
            if (datas[idx].getMill() == mill && isEqual(datas[idx].getMill().getProgress(), mill.notches[datas[idx].notchIndex] , 0.1f))
                return true;
        }
        else if (mill.isAtNeutralNotch())
            return true;

        return false;

    }

    public override bool isDone()
    {
        if (_range == null)
            return false;

        return _range.getProgress() >= 1;
    }

    /// <summary>
    /// Both bounds are exclusive, so a value exactly at fix ± delta fails.
    /// </summary>
    protected bool isEqual(float var, float fix,float delta)
    {
        return var > fix - delta && var < fix + delta;
    }

    public float getMillNotchTargetValue(InteractorTreadmill mill)
    {
        int idx = getMillIndex(mill);

        // Returns -1 for mills the recipe does not use.
        if (idx < 0)
            return -1;

        return datas[idx].getNotchValue();

    }

    /// <summary>
    /// If several datas point to the same mill, the first one wins.
    /// </summary>
    public int getMillIndex( InteractorTreadmill mill )
    {
        for (int i = 0; i < datas.Length; i++)
        {
            if (datas[i].getMill() == mill)
                return i;
        }

        return -1;
    }
    public bool hasMill( InteractorTreadmill mill )
    {
        for (int i = 0; i < datas.Length; i++)
        {
            if (datas[i].getMill() == mill)
                return true;
        }

        return false;
    }

    public float getProgress()
    {
        return progress;
    }
    public override string toString()
    {
        base.toString();
        if (isDone())
        {
            info += "\ndone";
            return info;
        }

        if(datas.Length <= 0)
            info += "\nno data";
        else
            info+="\nrecette -> " + name + " | progress : " + progress;

        return info;
    }

    
}
