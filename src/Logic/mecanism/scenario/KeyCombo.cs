using UnityEngine;

/// <summary>
/// A set of keys held together
/// </summary>
public class KeyCombo
{
    protected KeyCode[] _keys;

    public KeyCombo(KeyCode[] keys)
    {
        _keys = keys;
    }

    // are all the keys of the combo held ?
    public bool keyPressed()
    {
        for (int i = 0; i < _keys.Length; i++)
        {
            if (!Input.GetKey(_keys[i])) return false;
        }
        return _keys.Length > 0;
    }
}
