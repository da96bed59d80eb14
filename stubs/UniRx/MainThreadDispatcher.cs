// Stand-in for UniRx.MainThreadDispatcher: the hidden, never-unloaded behaviour that runs Observable.FromCoroutine's coroutines,
// and the queue that hands notifications from other threads to the frame loop (ObserveOnMainThread).
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace UniRx
{
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher s_instance;
        private static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();

        static MainThreadDispatcher()
        {
            EngineLoop.Register(EngineLoop.Phase.Update, RunPosted);
            EngineLoop.Resetting += () => s_posted.Clear();
        }

        // Runs the action in the next frame's Update phase, whatever thread posts it.
        public static void Post(Action action)
        {
            s_posted.Enqueue(action);
        }

        private static void RunPosted()
        {
            Action action;
            while (s_posted.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    EngineLoop.ReportException(e);
                }
            }
        }

        // Made again after EngineLoop.Reset destroyed it.
        public static MainThreadDispatcher Instance
        {
            get
            {
                if (s_instance == null)
                {
                    var go = new GameObject("MainThreadDispatcher");
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<MainThreadDispatcher>();
                }
                return s_instance;
            }
        }
    }
}
