// Namespaces that the game's files import; their editor-side contents (pickers' drawers, the listener system's editor) are not part of the runtime.

namespace Prop_picker {
    internal static class PropPickers { }
}

namespace Scene_picker {
    public class SceneNamePickerAttribute : UnityEngine.PropertyAttribute { }
}

namespace Dorbelio.ListenerSystem {
    internal static class Listeners { }
}
