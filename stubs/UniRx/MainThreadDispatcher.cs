// Stand-in for UniRx.MainThreadDispatcher: the hidden, never-unloaded behaviour that runs Observable.FromCoroutine's coroutines,
// and the queue that hands notifications from other threads to the frame loop (ObserveOnMainThread). Unity's frames take real
// time while a worker thread runs; the fixed-step loop runs them at once, so a frame waits (up to a limit) for the notification
// that an observation still owes it, as if the work had finished within the frame: runs repeat, whatever the machine's load.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace UniRx
{
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher s_instance;
        private static readonly ConcurrentQueue<Action> s_posted = new ConcurrentQueue<Action>();
        private static readonly object s_lock = new object();
        private static int s_owed;
        private static int s_generation;

        static MainThreadDispatcher()
        {
            EngineLoop.Register(EngineLoop.Phase.Update, RunPosted);
            EngineLoop.Resetting += () =>
            {
                lock (s_lock)
                {
                    s_posted.Clear();
                    s_owed = 0;
                    s_generation++;
                }
            };
        }

        // Runs the action in the next frame's Update phase, whatever thread posts it.
        public static void Post(Action action)
        {
            lock (s_lock)
            {
                s_posted.Enqueue(action);
                Monitor.PulseAll(s_lock);
            }
        }

        // An observation that owes the frame loop its end; the returned action says it has ended (posted or disposed).
        public static Action Owe()
        {
            lock (s_lock)
            {
                s_owed++;
                int generation = s_generation;
                bool ended = false;
                return () =>
                {
                    lock (s_lock)
                    {
                        if (ended || generation != s_generation) return;
                        ended = true;
                        s_owed--;
                        Monitor.PulseAll(s_lock);
                    }
                };
            }
        }

        private static void RunPosted()
        {
            lock (s_lock)
            {
                DateTime limit = DateTime.UtcNow.AddSeconds(30);
                while (s_posted.IsEmpty && s_owed > 0 && DateTime.UtcNow < limit)
                {
                    Monitor.Wait(s_lock, 100);
                }
            }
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
