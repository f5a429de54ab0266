// Stand-in for UnityEngine.Events (no Unity here): UnityEvent/UnityAction listener lists.
// Runtime listeners are not serialized, so a clone made by Instantiate starts with none.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Only runtime listeners exist here; unlike Unity's UnityEvent, there are no persistent
    /// listeners set in the Inspector to invoke.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        private List<UnityAction> m_Calls;

        private List<UnityAction> Calls => m_Calls ?? (m_Calls = new List<UnityAction>());

        public void AddListener(UnityAction call) => Calls.Add(call);

        public void RemoveListener(UnityAction call) => Calls.Remove(call);

        public void Invoke()
        {
            foreach (UnityAction call in Calls.ToArray())
                call();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized]
        private List<UnityAction<T0>> m_Calls;

        private List<UnityAction<T0>> Calls => m_Calls ?? (m_Calls = new List<UnityAction<T0>>());

        public void AddListener(UnityAction<T0> call) => Calls.Add(call);

        public void RemoveListener(UnityAction<T0> call) => Calls.Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls.ToArray())
                call(arg0);
        }
    }
}
