/*
 * Pauses a procedural animation while any configured prop sits at its configured state, and
 * resumes it once none do. Each InterruptorParam resolves its prop by name on every level load.
 * updateEngine compares the combined result with _tapisPaused, so Pause and Resume are only called
 * on changes.
 */
using UnityEngine;

public class MachineTapis : MachineLogic
{
    [System.Serializable]
    public class InterruptorParam
    {
        public string propName = string.Empty;
        public string propState = string.Empty;

        protected PropBase prop;

        public void setup()
        {
            // An empty name leaves prop null, so isInterrupting retries the lookup on each call.
            if (propName.Length <= 0) return;
            // look for the prop
            prop = PropBase.getPropByName(propName);
        }

        public bool isInterrupting()
        {
            // Covers calls made before setupEachLoading ran or after a lookup found nothing.
            if (prop == null) setup(); // lazy init
            return prop.isAtState(propState);
        }

        public PropBase getProp()
        {
            return prop;
        }
    }

    [SerializeField]
    InterruptorParam[] interruptions = { };

    [SerializeField]
    PropProceduralAnim myAnim;

    /// <summary>
    /// Remembers the last command sent to the animation so it is not repeated every frame.
    /// </summary>
    protected bool _tapisPaused = false;

    protected override void setupEachLoading()
    {
        base.setupEachLoading();

        for (int i = 0; i < interruptions.Length; i++)
        {
            interruptions[i].setup();
        }

    }

    protected override void updateEngine()
    {
        base.updateEngine();

        bool interrupting = isAnyInterrupting();

        if (interrupting && _tapisPaused == false)
        {
            _tapisPaused = true;
            myAnim.Pause();
        }
        else if (interrupting == false && _tapisPaused == true)
        {
            _tapisPaused = false;
            myAnim.Resume();
        }
    }

    bool isAnyInterrupting()
    {
        for (int i = 0; i < interruptions.Length; i++)
        {
            if (interruptions[i].isInterrupting())
            {
                return true;
            }
        }

        return false;
    }

    public override string toString()
    {
        info = base.toString();

        info += "\n state = " + getStateToString();
        info += "\n paused ? " + _tapisPaused;
        info += "\n interrupted ? " + isAnyInterrupting();
        for (int i = 0; i < interruptions.Length; i++)
        {
            info += "\n  " + interruptions[i].propName + " is interupting ? " + interruptions[i].isInterrupting();
        }

        return info;
    }
}
