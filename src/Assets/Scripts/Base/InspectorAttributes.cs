/*
 * Declares attribute types that fields or components carry to pass settings to the editor tools.
 * Each one only stores what its constructor or object initializer gives it and holds no logic at
 * runtime. Most derive from PropertyAttribute, which Unity uses to pick property drawers; two
 * derive from plain Attribute.
 */
using System;
using UnityEngine;

// Inspector attributes of the game's editor tools: plain attributes holding what the fields declare.

public class ComponentNamePickerAttribute : PropertyAttribute {
    public Type componentType;
    public bool searchInParents;
    /// <summary>
    /// searchInParents defaults to false, so a search also covers parents only when a caller asks
    /// for it.
    /// </summary>
    public ComponentNamePickerAttribute(Type componentType, bool searchInParents = false) {
        this.componentType = componentType;
        this.searchInParents = searchInParents;
    }
}

public class ComponentPickerAttribute : PropertyAttribute {
    public Type[] types;
    /// <summary>
    /// With this constructor, types stays null.
    /// </summary>
    public ComponentPickerAttribute() { }
    public ComponentPickerAttribute(Type[] types) {
        this.types = types;
    }
}

public class ComponentMemberPropertyPickerAttribute : PropertyAttribute {
    public string componentName;
}

public class StateNamePickerAttribute : PropertyAttribute {
    public string filterInByName;
    public string removeFromName;
    public int hierarchyRootSearchingOffset;
    public string rootPrefixName;
}

public class PropNamePickerAttribute : PropertyAttribute {
    public string filterInByName;
    public string removeFromName;
}

public class PropStateNamePickerAttribute : PropertyAttribute {
    public string filterInByName;
    public string removeFromName;
    public string propVarName;
}

public class AnimatorParameterPickerAttribute : PropertyAttribute {
    public string animatorMemberName;
    public string animatorParameterName;
    /// <summary>
    /// The parameter type to match, as Unity's animator controller parameter enum.
    /// </summary>
    public AnimatorControllerParameterType type;
}

public class AnimatorClipPickerAttribute : PropertyAttribute {
    public string animatorMemberName;
}

public class SceneNamePickerAttribute : PropertyAttribute { }

public class ScriplableObjectScenePickerAttribute : PropertyAttribute { }

public class DragAndDropPickerAttribute : PropertyAttribute {
    public Type targetType;
}

public class ReadOnlyInspectorAttribute : PropertyAttribute { }

/// <summary>
/// A plain Attribute, not a PropertyAttribute, so no property drawer is picked for it.
/// </summary>
public class ObsoleteComponentAttribute : Attribute {
    public string message;
    public string obsoleteMessage;
    /// <summary>
    /// Only message is set here; obsoleteMessage stays null unless an initializer sets it.
    /// </summary>
    public ObsoleteComponentAttribute(string message = "") {
        this.message = message;
    }
}

/// <summary>
/// Also a plain Attribute; priority holds whatever number the constructor gets.
/// </summary>
public class ChangeGUIPriorityAttribute : Attribute {
    public int priority;
    public ChangeGUIPriorityAttribute(int priority) {
        this.priority = priority;
    }
}

public class PingLocalisationFolderButtonAttribute : PropertyAttribute { }

public class MinMaxSliderAttribute : PropertyAttribute {
    public float min;
    public float max;
    /// <summary>
    /// min and max are stored as given, with no check on which is larger.
    /// </summary>
    public MinMaxSliderAttribute(float min, float max) {
        this.min = min;
        this.max = max;
    }
}

public class AnimationCurveClampAttribute : PropertyAttribute { }

public class BitMaskAttribute : PropertyAttribute {
    public Type propType;
    public BitMaskAttribute(Type propType) {
        this.propType = propType;
    }
}
