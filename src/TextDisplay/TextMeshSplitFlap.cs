/// <summary>
/// An EngineObject subclass that declares no members of its own.
/// </summary>
public class TextMeshSplitFlap : EngineObject
{
}
