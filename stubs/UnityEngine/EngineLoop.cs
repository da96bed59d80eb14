// Stand-in for the Unity player loop (no Unity API of its own): the frame loop that the player program and the tests drive.
//
// Hooks for the player program, the tests and the other stand-ins:
// - EngineLoop.RunFrames(n): runs n frames at the fixed step EngineLoop.FrameStep (default 1/60 s; Time.deltaTime = step x timeScale).
//   One frame: scheduled scene loads; Start of new behaviours; FixedUpdate, the Physics2D step and WaitForFixedUpdate coroutines
//   (as many fixed steps as fit in the frame, Time.fixedDeltaTime = the step by default); Update, callbacks of Phase.Update;
//   coroutines waiting on null/WaitForSeconds/CustomYieldInstruction/Coroutine/AsyncOperation; LateUpdate, callbacks of
//   Phase.LateUpdate; WaitForEndOfFrame coroutines, callbacks of Phase.EndOfFrame; then objects destroyed during the frame go.
//   What a command between frames (a click) destroys goes before the next frame, as Unity's go after the Update that handled input.
// - EngineLoop.Register(Phase, Action) -> IDisposable: a per-frame callback (UniRx's EveryUpdate/timers, DOTween), run after the
//   behaviours' messages of that phase in registration order; Dispose to remove. Reset() keeps them and raises Resetting.
// - EngineLoop.Reset(): for tests: destroys every object, forgets scenes, resets time, Input, physics, the random seed (0, as a program starts) and the Quit flag; raises Resetting.
// - EngineLoop.RegisterScene(name, Action build): what a scene loaded by name holds; build creates its objects (Awake/OnEnable
//   run once build returns, so the builder may set fields first). EngineLoop.LoadFirstScene(name) loads it at once.
// - EngineLoop.ResourcesPath (default <app dir>/Resources), EngineLoop.DataPath (persistentDataPath, PlayerPrefs' and Screen's files),
//   EngineLoop.QuitRequested (set by Application.Quit), EngineLoop.ExceptionHandler (default: Debug.LogException; tests may rethrow).
// - Input is fed through Input.SetMousePosition/SetMouseButton/SetKey/SetMouseScroll (see Input.cs); Debug.Quiet silences Log/LogWarning.
// - Objects made while a scene is built, cloned by Instantiate, or made by Resources.Load (prefab assets, which get no messages
//   until instantiated) get Awake/OnEnable once complete; components asking for RequireComponent(typeof(RectTransform)) get one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public enum Phase { FixedUpdate, Update, LateUpdate, EndOfFrame }

        private static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Phase, Action>> s_callbacks = new List<KeyValuePair<Phase, Action>>();
        private static readonly List<GameObject> s_deferred = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, double>> s_toDestroy = new List<KeyValuePair<Object, double>>();
        private static int s_deferDepth;
        private static string s_dataPath;

        public static float FrameStep = 1f / 60f;

        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static string DataPath
        {
            get
            {
                if (s_dataPath == null) s_dataPath = Path.Combine(Path.GetTempPath(), "skyless-data");
                return s_dataPath;
            }
            set
            {
                s_dataPath = value;
                PlayerPrefs.Reload();
                Screen.Reload();
            }
        }

        public static bool QuitRequested { get; internal set; }

        public static Action<Exception> ExceptionHandler = Debug.LogException;

        public static event Action Resetting;

        public static IDisposable Register(Phase phase, Action callback)
        {
            var entry = new KeyValuePair<Phase, Action>(phase, callback);
            s_callbacks.Add(entry);
            return new Registration(() => s_callbacks.Remove(entry));
        }

        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        public static void LoadFirstScene(string name)
        {
            SceneManager.LoadScene(name, LoadSceneMode.Single);
            SceneManager.RunPendingLoads();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                RunFrame();
            }
        }

        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (GameObject go in GameObject.AllLive())
            {
                if (!go._destroyed && go.transform.parent == null) go.DestroyNow();
            }
            GameObject.ForgetAll();
            s_behaviours.Clear();
            s_startQueue.Clear();
            s_coroutines.Clear();
            s_deferred.Clear();
            s_toDestroy.Clear();
            s_deferDepth = 0;
            SceneManager.ResetAll();
            Resources.ClearCache();
            Time.ResetClock();
            Input.ResetAll();
            Physics2D.ResetAll();
            Random.InitState(0);
            QuitRequested = false;
        }

        // ---- the frame ----

        private static void RunFrame()
        {
            FlushDestroys();
            Time.BeginFrame(FrameStep);
            SceneManager.RunPendingLoads();
            RunStarts();
            while (Time.NextFixedStep())
            {
                ForEachBehaviour("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                ResumeCoroutines(Coroutine.Wait.FixedUpdate);
                RunCallbacks(Phase.FixedUpdate);
                RunStarts();
            }
            Time.EndFixed();
            ForEachBehaviour("Update");
            RunCallbacks(Phase.Update);
            ResumeCoroutines(Coroutine.Wait.NextFrame);
            FlushDestroys();
            ForEachBehaviour("LateUpdate");
            RunCallbacks(Phase.LateUpdate);
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            RunCallbacks(Phase.EndOfFrame);
            FlushDestroys();
        }

        private static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                MonoBehaviour[] batch = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (MonoBehaviour mb in batch)
                {
                    mb.RunStart();
                }
            }
        }

        private static void ForEachBehaviour(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb._destroyed || !mb._onEnabled || !mb._started) continue;
                if (!mb.HasMessage(message)) continue;
                mb.SendMessageInternal(message);
            }
            s_behaviours.RemoveAll(mb => mb._destroyed);
        }

        private static void RunCallbacks(Phase phase)
        {
            foreach (KeyValuePair<Phase, Action> entry in s_callbacks.ToArray())
            {
                if (entry.Key != phase) continue;
                try
                {
                    entry.Value();
                }
                catch (Exception e)
                {
                    ReportException(e);
                }
            }
        }

        private static void ResumeCoroutines(Coroutine.Wait phase)
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.Ready(phase)) c.Step();
            }
            s_coroutines.RemoveAll(c => c.IsFinished);
        }

        private static void FlushDestroys()
        {
            double now = Time.timeAsDouble;
            KeyValuePair<Object, double>[] due = s_toDestroy.Where(e => e.Value <= now).ToArray();
            foreach (KeyValuePair<Object, double> entry in due)
            {
                s_toDestroy.Remove(entry);
                entry.Key.DestroyNow();
            }
        }

        // ---- used by the other engine classes ----

        internal static void ReportException(Exception e)
        {
            ExceptionHandler?.Invoke(e);
        }

        internal static void Track(MonoBehaviour mb) { s_behaviours.Add(mb); }

        internal static void QueueStart(MonoBehaviour mb) { s_startQueue.Add(mb); }

        internal static void AddCoroutine(Coroutine c) { s_coroutines.Add(c); }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!Application.isPlaying)
            {
                obj.DestroyNow();
                return;
            }
            s_toDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + Math.Max(0f, delay)));
        }

        internal static bool IsDeferring { get { return s_deferDepth > 0; } }

        internal static void BeginDefer() { s_deferDepth++; }

        internal static void DeferActivation(GameObject go)
        {
            if (s_deferDepth > 0) s_deferred.Add(go);
            else if (go.activeInHierarchy) go.ActivateTree();
        }

        internal static void EndDefer()
        {
            s_deferDepth--;
            if (s_deferDepth > 0) return;
            while (s_deferred.Count > 0)
            {
                GameObject[] batch = s_deferred.ToArray();
                s_deferred.Clear();
                foreach (GameObject go in batch)
                {
                    if (!go._destroyed && go.activeInHierarchy) go.ActivateTree();
                }
            }
        }

        private sealed class Registration : IDisposable
        {
            private Action _remove;

            public Registration(Action remove) { _remove = remove; }

            public void Dispose()
            {
                _remove?.Invoke();
                _remove = null;
            }
        }
    }
}
