// Stand-in for the Unity engine's event module (UnityEngine.Events): UnityEvent and UnityAction with runtime listeners.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Runtime listeners are not serialized, so a cloned event starts with none (as in the engine).
        [NonSerialized] private List<Delegate> calls;
        [NonSerialized] private UnityEventBase callsOwner;

        private List<Delegate> Calls
        {
            get
            {
                if (callsOwner != this)
                {
                    calls = new List<Delegate>();
                    callsOwner = this;
                }
                return calls;
            }
        }

        internal void Add(Delegate call)
        {
            Calls.Add(call);
        }

        internal void Remove(Delegate call)
        {
            Calls.Remove(call);
        }

        // A snapshot, so listeners may add or remove listeners while the event runs.
        internal Delegate[] Snapshot()
        {
            return Calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
