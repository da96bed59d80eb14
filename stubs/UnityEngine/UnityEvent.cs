// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners (AddListener/RemoveListener/RemoveAllListeners/Invoke).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        protected void AddDelegate(Delegate call) { if (call != null) _listeners.Add(call); }

        protected void RemoveDelegate(Delegate call) { _listeners.Remove(call); }

        protected Delegate[] Listeners { get { return _listeners.ToArray(); } }

        public void RemoveAllListeners() { _listeners.Clear(); }

        public int GetListenerCount() { return _listeners.Count; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }

        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            foreach (Delegate d in Listeners) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Listeners) ((UnityAction<T0>)d)(arg0);
        }
    }
}
