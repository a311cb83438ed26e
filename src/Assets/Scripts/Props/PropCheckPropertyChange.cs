/*
 * Waits for a public property of a component to change value, read by reflection.
 */
using System;
using UnityEngine;
using System.Reflection;

public class PropCheckPropertyChange : PropModule
{

    [ComponentPicker] public Component componentTarget;
    private Type componentType;
    [ComponentMemberPropertyPicker(componentName = "componentTarget")] public string propertyName;
    private PropertyInfo propertyInfo;
    private object propertyValue;
    private readonly object[] indexes = new object[0];

	//--------------------------------
	public PropCheckPropertyChange() { }
    /// <summary>
    /// build resolves the PropertyInfo by name once, so each later read only calls GetValue.
    /// </summary>
    protected override void build()
    {
        base.build();
        componentType = componentTarget.GetType();
        propertyInfo = componentType.GetProperty(propertyName);
    }
    protected override void launch()
    {
        base.launch();
        // launch takes the baseline snapshot, so only changes after launch count.
        propertyValue = getPropertyValue();
    }
    object getPropertyValue()
    {
        return propertyInfo.GetValue(componentTarget, indexes);
    }
    protected override bool check()
    {
        object cur = getPropertyValue();
        // object.Equals handles null values and compares boxed values by value. For example, a
        // bool going from false to true passes once.
        if (!object.Equals(propertyValue, cur))
        {
            // The stored value is updated on a change, so the next change is measured from the new
            // value.
            propertyValue = cur;
            return true;
        }
        return false;
    }
    public override string getSummary() { return "wait for the target property to change"; }
}
