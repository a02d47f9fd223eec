// Stand-in for Unity's Component, Behaviour and MonoBehaviour, and the engine's messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, OnTriggerEnter/Exit, OnApplicationPause/Quit) found by reflection on the
// methods a component declares, private ones and those of its base classes included.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each component is woken at most once, and joins EngineLoop.Live only if its type declares a
    /// message. On removal it gets OnDisable while its object is active, then OnDestroy if it woke.
    /// A Behaviour's enabled flag sends OnEnable or OnDisable only once it has woken on an active
    /// object, and each type's message lookup is cached.
    /// </summary>
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken;
        internal bool started;
        private Messages _messages;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        internal virtual bool IsEnabled => true;

        internal Messages Messages => _messages ??= Messages.For(GetType());

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        internal void Awaken()
        {
            if (awoken)
            {
                return;
            }
            awoken = true;
            if (Messages.Any)
            {
                EngineLoop.Live.Add(this);
            }
            Send(Messages.Awake);
        }

        // Calls a message; an exception it throws is logged and the caller goes on, as in Unity.
        internal void Send(MethodInfo message, params object[] args)
        {
            if (message == null)
            {
                return;
            }
            try
            {
                // A message that returns IEnumerator, such as a coroutine Start, is called but its
                // enumerator is dropped, so its body never runs, unlike Unity, which runs it as a
                // coroutine.
                message.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal void DestroyNow()
        {
            if (this is Transform)
            {
                Debug.LogError("Can't destroy the Transform of " + go.name);
                return;
            }
            if (go.active && awoken && IsEnabled)
            {
                Send(Messages.OnDisable);
            }
            if (awoken)
            {
                Send(Messages.OnDestroy);
            }
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (go != null && go.active && awoken)
                {
                    Send(value ? Messages.OnEnable : Messages.OnDisable);
                }
            }
        }

        internal override bool IsEnabled => _enabled;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    internal sealed class Messages
    {
        private static readonly Dictionary<Type, Messages> s_cache = new Dictionary<Type, Messages>();

        internal readonly MethodInfo Awake;
        internal readonly MethodInfo OnEnable;
        internal readonly MethodInfo Start;
        internal readonly MethodInfo Update;
        internal readonly MethodInfo LateUpdate;
        internal readonly MethodInfo OnDisable;
        internal readonly MethodInfo OnDestroy;
        internal readonly MethodInfo OnTriggerEnter;
        internal readonly MethodInfo OnTriggerExit;
        internal readonly MethodInfo OnApplicationPause;
        internal readonly MethodInfo OnApplicationQuit;
        internal readonly bool Any;

        private Messages(Type type)
        {
            Awake = Find(type, "Awake");
            OnEnable = Find(type, "OnEnable");
            Start = Find(type, "Start");
            Update = Find(type, "Update");
            LateUpdate = Find(type, "LateUpdate");
            OnDisable = Find(type, "OnDisable");
            OnDestroy = Find(type, "OnDestroy");
            OnTriggerEnter = Find(type, "OnTriggerEnter", typeof(Collider));
            OnTriggerExit = Find(type, "OnTriggerExit", typeof(Collider));
            OnApplicationPause = Find(type, "OnApplicationPause", typeof(bool));
            OnApplicationQuit = Find(type, "OnApplicationQuit");
            Any = Awake != null || OnEnable != null || Start != null || Update != null || LateUpdate != null
                || OnDisable != null || OnDestroy != null || OnTriggerEnter != null || OnTriggerExit != null
                || OnApplicationPause != null || OnApplicationQuit != null;
        }

        internal static Messages For(Type type)
        {
            if (!s_cache.TryGetValue(type, out Messages messages))
            {
                messages = new Messages(type);
                s_cache[type] = messages;
            }
            return messages;
        }

        private static MethodInfo Find(Type type, string name, params Type[] parameters)
        {
            for (Type t = type; t != typeof(Component); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }
    }
}
