// Plain stand-in of Unity (UnityEngine.Scripting): the Preserve attribute, kept as a plain attribute.
namespace UnityEngine.Scripting
{
    public class PreserveAttribute : System.Attribute { }
}
