// Stand-in for UnityEngine.Events' UnityEvent/UnityAction (the engine is not rebuilt): runtime listeners only.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction p_call) => _listeners.Add(p_call);

        /// <summary>
        /// List.Remove drops only the first equal delegate; Unity removes every runtime listener
        /// with that target and method.
        /// </summary>
        public void RemoveListener(UnityAction p_call) => _listeners.Remove(p_call);

        public void RemoveAllListeners() => _listeners.Clear();

        public void Invoke()
        {
            foreach (UnityAction listener in _listeners.ToArray())
            {
                listener();
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 p_arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> p_call) => _listeners.Add(p_call);

        public void Invoke(T0 p_arg0)
        {
            foreach (UnityAction<T0> listener in _listeners.ToArray())
            {
                listener(p_arg0);
            }
        }
    }
}
