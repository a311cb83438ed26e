using UnityEngine;

/// <summary>
/// The logic of a machine (a mini-game) on a prop : set up when its prop launches its default state,
/// fed string events that become properties, and done once its rules are met
/// </summary>
public class MachineLogic : InventoryObject
{
    protected PropBase _prop;
    protected bool _playing;
    protected bool _setupOnce;
    protected bool _doneCalled;

    protected override void build()
    {
        base.build();
        _prop = GetComponent<PropBase>();
        if (_prop == null) _prop = GetComponentInParent<PropBase>();
    }

    // called by the prop when it launches its default state
    public virtual void setup()
    {
        if (!_setupOnce)
        {
            _setupOnce = true;
            setupOnce();
        }
        setupEachLoading();
        launch();
        _playing = true;
        _doneCalled = false;
    }

    protected virtual void setupOnce()
    {
        LogHomo.machinelogic(name + " {logic} setup once", this);
    }

    protected virtual void setupEachLoading()
    {
    }

    public virtual void launch()
    {
        LogHomo.machinelogic(name + " {logic} launch", this);
    }

    public bool isPlaying()
    {
        return _playing;
    }

    public void onEvent(string eventId, bool dontAddToProperty = false)
    {
        if (!dontAddToProperty)
        {
            addProperty(eventId);
        }
        eventSolving(eventId);
    }

    public virtual void eventSolving(string eventId)
    {
        LogHomo.machinelogic(name + " {logic} event : " + eventId, this);
    }

    public virtual bool isDone()
    {
        return true;
    }

    // once : the subclasses that call it themselves (MachineLogicAliment) are not called again by updateEngine
    public virtual void eventDone()
    {
        _doneCalled = true;
        LogHomo.machinelogic(name + " {logic} <color=green>done</color>", this);
    }

    public virtual void skip()
    {
        LogHomo.machinelogic(name + " {logic} skip", this);
    }

    protected override void updateEngine()
    {
        base.updateEngine();
        if (_playing && !_doneCalled && isDone())
        {
            eventDone();
        }
    }

    public virtual string getStateToString()
    {
        return string.Join(", ", _properties);
    }

    public static MachineLogic getLogicInParent(Transform tr)
    {
        if (tr == null) return null;
        return tr.GetComponentInParent<MachineLogic>();
    }

    public override string toString()
    {
        info = base.toString();
        info += "\n playing ? " + _playing + " | properties : " + getStateToString();
        return info;
    }
}
