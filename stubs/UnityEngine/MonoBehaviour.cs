// Stand-in for UnityEngine.MonoBehaviour: game scripts, whose messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, ...) EngineLoop calls by reflection in Unity's order, and which run coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        private readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal bool _awoken;
        internal bool _onEnabled;
        internal bool _started;
        internal bool _startQueued;

        /// <summary>
        /// This starts false here, unlike Unity's MonoBehaviour, which starts with true, and
        /// nothing in this stub reads it.
        /// </summary>
        public bool useGUILayout { get; set; }

        // ---- messages ----

        internal static MethodInfo FindMessage(Type type, string message)
        {
            Dictionary<string, MethodInfo> cache;
            lock (s_messages)
            {
                if (!s_messages.TryGetValue(type, out cache))
                {
                    cache = new Dictionary<string, MethodInfo>();
                    s_messages[type] = cache;
                }
                MethodInfo method;
                if (cache.TryGetValue(message, out method)) return method;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && !m.IsAbstract && !m.ContainsGenericParameters)
                        {
                            method = m;
                            break;
                        }
                    }
                    if (method != null) break;
                }
                cache[message] = method;
                return method;
            }
        }

        internal bool HasMessage(string message) { return FindMessage(GetType(), message) != null; }

        internal void SendMessageInternal(string message, params object[] args)
        {
            MethodInfo method = FindMessage(GetType(), message);
            if (method == null) return;
            ParameterInfo[] ps = method.GetParameters();
            object[] callArgs = ps.Length == 0 ? null : (args.Length == ps.Length ? args : null);
            if (ps.Length > 0 && callArgs == null) return;
            try
            {
                object result = method.Invoke(this, callArgs);
                var routine = result as IEnumerator;
                if (routine != null) StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.ReportException(e.InnerException ?? e);
            }
        }

        internal override void OnHierarchyActivated()
        {
            if (!_awoken)
            {
                _awoken = true;
                EngineLoop.Track(this);
                SendMessageInternal("Awake");
                if (_destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled && !_onEnabled)
            {
                _onEnabled = true;
                SendMessageInternal("OnEnable");
                if (!_started && !_startQueued)
                {
                    _startQueued = true;
                    EngineLoop.QueueStart(this);
                }
            }
        }

        internal override void OnHierarchyDeactivated()
        {
            if (_onEnabled)
            {
                _onEnabled = false;
                SendMessageInternal("OnDisable");
            }
            StopAllCoroutines();
        }

        internal override void OnEnabledChanged()
        {
            if (!_awoken || gameObject == null || !gameObject.activeInHierarchy) return;
            if (enabled) OnHierarchyActivated();
            else if (_onEnabled)
            {
                _onEnabled = false;
                SendMessageInternal("OnDisable");
            }
        }

        internal override void OnDestroying()
        {
            if (_onEnabled)
            {
                _onEnabled = false;
                SendMessageInternal("OnDisable");
            }
            if (_awoken) SendMessageInternal("OnDestroy");
            StopAllCoroutines();
        }

        internal void RunStart()
        {
            _startQueued = false;
            if (_started || _destroyed || !_onEnabled) return;
            _started = true;
            SendMessageInternal("Start");
        }

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            _coroutines.Add(coroutine);
            coroutine.Step();
            if (!coroutine.IsFinished) EngineLoop.AddCoroutine(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c.Routine == routine) c.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                c.Stop();
            }
            _coroutines.Clear();
        }

        internal void Forget(Coroutine coroutine) { _coroutines.Remove(coroutine); }

        public static void print(object message) { Debug.Log(message); }
    }
}
