// Plain stand-in of Unity (UnityEngine.Events): UnityEvent and UnityAction, invoked in the order listeners were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        /// <summary>
        /// This stub has no RemoveListener, unlike Unity's UnityEvent.
        /// </summary>
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}
