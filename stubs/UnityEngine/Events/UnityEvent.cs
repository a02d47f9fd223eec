// Stand-in for Unity's UnityEvent, UnityEvent<T0>, UnityAction and UnityAction<T0>: persistent-free listener lists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private protected readonly List<System.Delegate> Listeners = new List<System.Delegate>();

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        // A copy, so listeners may add or remove listeners while the event runs.
        private protected System.Delegate[] Snapshot()
        {
            return Listeners.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            // Removes only the first matching entry, whereas Unity removes every listener with the
            // same target and method.
            Listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (System.Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (System.Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
