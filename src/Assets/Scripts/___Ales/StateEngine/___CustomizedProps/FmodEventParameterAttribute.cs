using UnityEngine;

// Inspector picker of an FMOD event parameter, written as "event:/path/of/event/parameterName".
public class FmodEventParameterAttribute : PropertyAttribute { }
