using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// permet d'appeller une method public de n'importe quel MonoBehaviour
/// </summary>
public class PropCallMethod : PropModule
{

    public UnityEvent method;

    public override string getSummary()
    {
        return "permet d'appeller une function public de n'importe quel MonoBehaviour";
    }

    protected override void launch()
    {
        base.launch();

        // Every listener set on the event in the inspector runs on each launch.
        method.Invoke();
    }
}
