// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners (AddListener/RemoveListener/RemoveAllListeners/Invoke)
// and the persistent calls a prefab sets in the editor (a method of an object in the prefab, kept through Instantiate).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        internal readonly List<KeyValuePair<Object, MethodInfo>> PersistentCalls = new List<KeyValuePair<Object, MethodInfo>>();

        // A copy for an instantiated object: the persistent calls, their targets pointed at the copies in map; no runtime listeners.
        internal UnityEventBase CopyFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (KeyValuePair<Object, MethodInfo> call in PersistentCalls)
            {
                object target;
                copy.PersistentCalls.Add(new KeyValuePair<Object, MethodInfo>(map.TryGetValue(call.Key, out target) ? (Object)target : call.Key, call.Value));
            }
            return copy;
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (KeyValuePair<Object, MethodInfo> call in PersistentCalls) call.Value.Invoke(call.Key, args);
        }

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
            InvokePersistent(null);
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
