/*
 * Keeps string tags on an engine object as a list that acts as a set. Each add goes through
 * addProperty, which skips duplicates, and sameProperties compares the list against another
 * without regard to order.
 */
using System.Collections.Generic;

/// <summary>
/// An engine object holding a list of properties (string tags)
/// </summary>
public class InventoryObject : EngineObject
{
    protected List<string> _properties = new List<string>();

    public virtual void addProperty(string property)
    {
        // Duplicates are skipped; addProperties goes through this virtual method, so an override
        // also changes bulk adds.
        if (!_properties.Contains(property))
        {
            _properties.Add(property);
        }
    }

    public void addProperties(List<string> properties)
    {
        for (int i = 0; i < properties.Count; i++)
        {
            addProperty(properties[i]);
        }
    }

    public void removeProperty(string property)
    {
        _properties.Remove(property);
    }

    public bool hasProperty(string property)
    {
        return _properties.Contains(property);
    }

    public bool hasProperties()
    {
        return _properties.Count > 0;
    }

    public List<string> getProperties()
    {
        // Gives the live list itself, so a caller's changes alter this object's properties.
        return _properties;
    }

    public void clearProperties()
    {
        _properties.Clear();
    }

    // holds exactly these properties, in any order
    public bool sameProperties(List<string> properties)
    {
        // A matching count and full containment decide it: [b, a] matches a held [a, b], while [a]
        // fails on count.
        if (properties.Count != _properties.Count) return false;
        for (int i = 0; i < properties.Count; i++)
        {
            if (!_properties.Contains(properties[i])) return false;
        }
        return true;
    }
}
