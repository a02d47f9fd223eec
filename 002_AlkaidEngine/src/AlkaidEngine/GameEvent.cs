/*
 * Keeps two sets of callbacks in static state. GameEvent maps an int event id to its listeners of
 * any Action shape, and MonoEventDriver keeps one list per Unity message, which BaseModule calls
 * into. Add methods append, so listeners run in registration order, and Remove methods drop one
 * matching delegate. Both sides loop over a snapshot, so a listener can register or unregister
 * others during a call, and the change takes effect from the next call on.
 */
using System;
using System.Collections.Generic;

namespace AlkaidEngine
{
    /// <summary>
    /// The global event bus: listeners by int id; Send calls the listeners whose argument types match.
    /// </summary>
    public static class GameEvent
    {
        /// <summary>
        /// One list per id, with listeners of every shape mixed together; a list is made on the
        /// first add and kept, even after removals empty it.
        /// </summary>
        private static readonly Dictionary<int, List<Delegate>> _listeners = new Dictionary<int, List<Delegate>>();

        public static void AddEventListener(int eventId, Action handler) => AddListener(eventId, handler);
        public static void AddEventListener<T>(int eventId, Action<T> handler) => AddListener(eventId, handler);
        public static void AddEventListener<T1, T2>(int eventId, Action<T1, T2> handler) => AddListener(eventId, handler);

        public static void RemoveEventListener(int eventId, Action handler) => RemoveListener(eventId, handler);
        public static void RemoveEventListener<T>(int eventId, Action<T> handler) => RemoveListener(eventId, handler);
        public static void RemoveEventListener<T1, T2>(int eventId, Action<T1, T2> handler) => RemoveListener(eventId, handler);

        /// <summary>
        /// Only listeners registered as a parameterless Action run; listeners with arguments under
        /// the same id are skipped.
        /// </summary>
        public static void Send(int eventId)
        {
            foreach (Delegate listener in Listeners(eventId))
            {
                (listener as Action)?.Invoke();
            }
        }

        /// <summary>
        /// T is the compile-time type of arg, so Send(id, 5) calls Action&lt;int&gt; listeners; an
        /// Action&lt;long&gt; listener on the same id casts to null and is skipped without error.
        /// </summary>
        public static void Send<T>(int eventId, T arg)
        {
            foreach (Delegate listener in Listeners(eventId))
            {
                (listener as Action<T>)?.Invoke(arg);
            }
        }

        public static void Send<T1, T2>(int eventId, T1 arg1, T2 arg2)
        {
            foreach (Delegate listener in Listeners(eventId))
            {
                (listener as Action<T1, T2>)?.Invoke(arg1, arg2);
            }
        }

        internal static void AddListener(int eventId, Delegate handler)
        {
            if (!_listeners.TryGetValue(eventId, out List<Delegate> list))
            {
                _listeners[eventId] = list = new List<Delegate>();
            }
            // Duplicates are not checked: a handler added twice runs twice per Send.
            list.Add(handler);
        }

        internal static void RemoveListener(int eventId, Delegate handler)
        {
            if (_listeners.TryGetValue(eventId, out List<Delegate> list))
            {
                // List.Remove drops only the first delegate equal to handler, so removal needs a
                // delegate equal to the one added, such as the same method group on the same
                // target.
                list.Remove(handler);
            }
        }

        // A copy, so a listener may add or remove listeners while the event is sent.
        private static Delegate[] Listeners(int eventId)
        {
            return _listeners.TryGetValue(eventId, out List<Delegate> list) ? list.ToArray() : Array.Empty<Delegate>();
        }
    }

    /// <summary>
    /// Unity's per-frame and application messages for code that is not a MonoBehaviour. The engine's
    /// BaseModule component calls these listeners from its own messages.
    /// </summary>
    public static class MonoEventDriver
    {
        private static readonly List<Action> _update = new List<Action>();
        private static readonly List<Action> _lateUpdate = new List<Action>();
        private static readonly List<Action<bool>> _applicationPause = new List<Action<bool>>();
        private static readonly List<Action> _applicationQuit = new List<Action>();
        private static readonly List<Action> _destroy = new List<Action>();

        public static void AddUpdateListener(Action listener) => _update.Add(listener);
        public static void RemoveUpdateListener(Action listener) => _update.Remove(listener);
        public static void AddLateUpdateListener(Action listener) => _lateUpdate.Add(listener);
        public static void RemoveLateUpdateListener(Action listener) => _lateUpdate.Remove(listener);
        public static void AddOnApplicationPauseListener(Action<bool> listener) => _applicationPause.Add(listener);
        public static void RemoveOnApplicationPauseListener(Action<bool> listener) => _applicationPause.Remove(listener);
        public static void AddOnApplicationQuitListener(Action listener) => _applicationQuit.Add(listener);
        public static void AddDestroyListener(Action listener) => _destroy.Add(listener);

        internal static void Update() => Call(_update);
        internal static void LateUpdate() => Call(_lateUpdate);
        internal static void ApplicationQuit() => Call(_applicationQuit);
        internal static void Destroy() => Call(_destroy);

        internal static void ApplicationPause(bool paused)
        {
            foreach (Action<bool> listener in _applicationPause.ToArray())
            {
                listener(paused);
            }
        }

        /// <summary>
        /// Loops over a copy so a listener can remove itself; an exception from one listener leaves
        /// the later ones uncalled for that frame.
        /// </summary>
        private static void Call(List<Action> listeners)
        {
            foreach (Action listener in listeners.ToArray())
            {
                listener();
            }
        }
    }
}
