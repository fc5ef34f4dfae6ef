// Stand-in for Unity's UnityEngine.Events (UnityAction, UnityEvent, UnityEvent<T0>): runtime listeners only.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] List<Delegate> calls;
        List<Delegate> Calls => calls ??= new List<Delegate>();

        protected void Add(Delegate call) { Calls.Add(call); }
        protected void Remove(Delegate call) { Calls.Remove(call); }
        public void RemoveAllListeners() { Calls.Clear(); }

        // A listener that throws is logged; the others still run.
        protected void Run(Action<Delegate> invoke)
        {
            foreach (var call in Calls.ToArray())
            {
                try { invoke(call); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Run(c => ((UnityAction)c)()); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Run(c => ((UnityAction<T0>)c)(arg0)); }
    }
}
