/*
 * Sets a parameter on the event instance owned by a PropFmodSetEvent, using either a fixed value
 * or an EngineRange progress multiplied by a factor. The parameter path is split once at setup.
 * The parameter handle is fetched again whenever the source prop's instance has changed.
 */
using UnityEngine;

public class PropFmodEventSetParameter : PropModule {

    [ComponentPicker]
    public PropFmodSetEvent prop_event;
    private FMOD.Studio.EventInstance eventInstance;
    private FMOD.Studio.ParameterInstance parameterInstance;
    [FmodEventParameter]
    public string parameter;
    private string instancePath;
    private string parameterName;

    [Header("")]
    [Tooltip("only used if there is no engine range")]
    [Range(0, 1)]
    public float value;
    [Tooltip("If this is null, it will use the 'value' variable")]
    public EngineRange rangeValue;
    public float rangeValueMultiplier = 1;

    protected override void engineSetupOnce()
    {
        base.engineSetupOnce();

        // The last '/' segment is the parameter name. For example, "a/b/c" gives instancePath
        // "a/b" and parameterName "c".
        var parameterArray = parameter.Split('/');
        instancePath = parameterArray[0];
        for(int i = 1; i < parameterArray.Length-1; i++)
        {
            instancePath += "/" + parameterArray[i];
        }
        parameterName = parameterArray[parameterArray.Length - 1];

        Reload();
    }
    protected virtual void Reload()
    {
        // The source prop can replace its instance, for example through its Reload action, so the
        // handle is refreshed only when the instance differs.
        if (!eventInstance.Equals(prop_event.eventInstance))
        {
            eventInstance = prop_event.eventInstance;
            eventInstance.getParameter(parameterName, out parameterInstance);
        }
    }
    protected override void launch()
    {
        base.launch();
        Reload();
        // For example, a progress of 0.5 with a multiplier of 2 sets the parameter to 1.
        parameterInstance.setValue(rangeValue == null ? value : rangeValue.getProgress() * rangeValueMultiplier);
        float t_value = 0;
        parameterInstance.getValue(out t_value);
    }

    public override string getSummary()
    {
        return "Modify the target property";
    }
}
