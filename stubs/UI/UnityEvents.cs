// Stand-in for Unity's UnityEvent (UnityEngine.Events): runtime listeners kept in order, Invoke runs them.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Listeners added by code are not serialized, as in Unity: a copied object (Instantiate) starts with none.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> _listeners = new List<Delegate>();

        private List<Delegate> Listeners => _listeners ??= new List<Delegate>();

        /// <summary>How many listeners are attached (a stand-in helper for the host and tests).</summary>
        public int ListenerCount => Listeners.Count;

        public void RemoveAllListeners() => Listeners.Clear();

        internal void Add(Delegate listener)
        {
            if (listener != null) Listeners.Add(listener);
        }

        internal void Remove(Delegate listener)
        {
            // The last matching one goes, like removing a delegate from a multicast delegate.
            int index = Listeners.LastIndexOf(listener);
            if (index >= 0) Listeners.RemoveAt(index);
        }

        /// <summary>The listeners as they were when Invoke began, so one may add or remove listeners.</summary>
        internal Delegate[] Snapshot() => Listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);

        public void Invoke()
        {
            foreach (Delegate listener in Snapshot())
                ((UnityAction)listener)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate listener in Snapshot())
                ((UnityAction<T0>)listener)(arg0);
        }
    }
}
