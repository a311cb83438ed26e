using System;
using System.Collections.Generic;

/// <summary>
/// A list of callbacks invoked in the order they were added; removing one while invoking is safe
/// </summary>
public class ActionGroup
{
    protected List<Action> _actions;

    public ActionGroup(int capacity)
    {
        _actions = new List<Action>(capacity);
    }

    public void Add(Action action)
    {
        _actions.Add(action);
    }

    public void Remove(Action action)
    {
        _actions.Remove(action);
    }

    public void Invoke()
    {
        Action[] copy = _actions.ToArray();
        for (int i = 0; i < copy.Length; i++)
        {
            if (_actions.Contains(copy[i])) copy[i]();
        }
    }
}
