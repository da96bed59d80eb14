// Stand-in for UnityEngine.SceneManagement (Scene, SceneManager, LoadSceneMode) and AsyncOperation: scenes are built by
// the Action that the player program registers for their name (EngineLoop.RegisterScene); loads happen at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> _completed;

        public bool isDone { get; private set; }

        /// <summary>
        /// Progress is only ever 0 or 1, unlike Unity, which reports progress in steps while a load
        /// is under way.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>
        /// This flag is stored but ignored in this stub: the load still completes at the next frame
        /// when it is false, unlike Unity, which holds the load short of activation with isDone
        /// false until the flag is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        /// <summary>
        /// Priority is stored but never read in this stub, so it does not change the order of
        /// queued loads as it can in Unity.
        /// </summary>
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else _completed += value;
            }
            remove { _completed -= value; }
        }

        internal void Complete()
        {
            isDone = true;
            Action<AsyncOperation> handlers = _completed;
            _completed = null;
            handlers?.Invoke(this);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene : IEquatable<Scene>
    {
        private readonly int _handle;

        internal Scene(int handle) { _handle = handle; }

        internal int handle { get { return _handle; } }

        private SceneManager.SceneData Data { get { return SceneManager.Find(_handle); } }

        public string name { get { return Data?.Name; } }

        /// <summary>
        /// The path is always built from the scene name under a fixed folder in this stub, unlike
        /// Unity, which returns the scene asset's actual path.
        /// </summary>
        public string path { get { return Data == null ? null : "Assets/Scenes/" + Data.Name + ".unity"; } }

        public int buildIndex { get { return Data == null ? -1 : Data.BuildIndex; } }

        public bool isLoaded { get { return Data != null && Data.Loaded; } }

        public bool IsValid() { return Data != null; }

        public int rootCount { get { return GetRootGameObjects().Length; } }

        public GameObject[] GetRootGameObjects()
        {
            int h = _handle;
            return GameObject.AllLive().Where(g => !g._destroyed && g.transform.parent == null && g._scene._handle == h).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a._handle == b._handle; }
        public static bool operator !=(Scene a, Scene b) { return a._handle != b._handle; }
        public bool Equals(Scene other) { return _handle == other._handle; }
        public override bool Equals(object other) { return other is Scene && Equals((Scene)other); }
        public override int GetHashCode() { return _handle; }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int Handle;
            public string Name;
            public int BuildIndex;
            public bool Loaded;
        }

        private sealed class Pending
        {
            public string Name;
            public LoadSceneMode Mode;
            public SceneData Unload;
            public AsyncOperation Operation;
        }

        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static readonly List<string> s_buildOrder = new List<string>();
        private static readonly List<SceneData> s_loaded = new List<SceneData>();
        private static readonly List<Pending> s_pending = new List<Pending>();
        private static readonly SceneData s_dontDestroy = new SceneData { Handle = -1, Name = "DontDestroyOnLoad", BuildIndex = -1, Loaded = true };
        private static SceneData s_active;
        private static SceneData s_building;
        private static int s_nextHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static event Action<Scene> sceneUnloaded;

        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void Register(string name, Action build)
        {
            if (!s_builders.ContainsKey(name)) s_buildOrder.Add(name);
            s_builders[name] = build;
        }

        internal static Scene DontDestroyOnLoadScene { get { return new Scene(s_dontDestroy.Handle); } }

        internal static SceneData Find(int handle)
        {
            if (handle == s_dontDestroy.Handle) return s_dontDestroy;
            return s_loaded.FirstOrDefault(s => s.Handle == handle);
        }

        // The scene a new GameObject goes to: the one being built, else the active one (an untitled one if none is loaded).
        internal static Scene SceneForNewObjects
        {
            get
            {
                if (s_building != null) return new Scene(s_building.Handle);
                return GetActiveScene();
            }
        }

        public static int sceneCount { get { return s_loaded.Count; } }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_loaded.Count) throw new ArgumentException("Invalid scene index " + index);
            return new Scene(s_loaded[index].Handle);
        }

        public static Scene GetSceneByName(string name)
        {
            SceneData data = s_loaded.FirstOrDefault(s => s.Name == name);
            return new Scene(data == null ? 0 : data.Handle);
        }

        public static Scene GetActiveScene()
        {
            if (s_active == null)
            {
                s_active = NewScene("Untitled");
            }
            return new Scene(s_active.Handle);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = s_loaded.FirstOrDefault(s => s.Handle == scene.handle);
            if (data == null) return false;
            SetActive(data);
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = s_loaded.FirstOrDefault(s => s.Handle == scene.handle);
            if (data == null) throw new ArgumentException("Scene to unload is invalid");
            // This stub queues the unload even when this is the only loaded scene, unlike Unity,
            // which refuses to unload the last loaded scene.
            var pending = new Pending { Unload = data, Operation = new AsyncOperation() };
            s_pending.Add(pending);
            return pending.Operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        private static AsyncOperation Queue(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !s_builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var pending = new Pending { Name = sceneName, Mode = mode, Operation = new AsyncOperation() };
            s_pending.Add(pending);
            return pending.Operation;
        }

        // Called by EngineLoop at the start of each frame: carries out the loads and unloads asked for before it.
        internal static void RunPendingLoads()
        {
            Pending[] batch = s_pending.ToArray();
            s_pending.Clear();
            foreach (Pending p in batch)
            {
                if (p.Unload != null) Unload(p.Unload);
                else Load(p.Name, p.Mode);
                p.Operation.Complete();
            }
        }

        private static SceneData NewScene(string name)
        {
            var data = new SceneData { Handle = s_nextHandle++, Name = name, BuildIndex = s_buildOrder.IndexOf(name), Loaded = true };
            s_loaded.Add(data);
            return data;
        }

        private static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_loaded.ToArray()) Unload(old);
            }
            SceneData data = NewScene(name);
            data.Loaded = false;
            if (mode == LoadSceneMode.Single || s_active == null)
            {
                SetActive(data);
                Time.LevelLoaded();
            }
            EngineLoop.BeginDefer();
            s_building = data;
            try
            {
                s_builders[name]();
            }
            catch (Exception e)
            {
                EngineLoop.ReportException(e);
            }
            finally
            {
                s_building = null;
                EngineLoop.EndDefer();
            }
            data.Loaded = true;
            // As Unity does, a handler's exception is logged and the other handlers still run.
            foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    handler(new Scene(data.Handle), mode);
                }
                catch (Exception e)
                {
                    EngineLoop.ReportException(e);
                }
            }
        }

        private static void Unload(SceneData data)
        {
            if (!s_loaded.Contains(data)) return;
            var scene = new Scene(data.Handle);
            foreach (GameObject root in scene.GetRootGameObjects())
            {
                root.DestroyNow();
            }
            data.Loaded = false;
            s_loaded.Remove(data);
            sceneUnloaded?.Invoke(scene);
            if (s_active == data)
            {
                s_active = null;
                if (s_loaded.Count > 0) SetActive(s_loaded[0]);
            }
        }

        private static void SetActive(SceneData data)
        {
            if (s_active == data) return;
            var previous = new Scene(s_active == null ? 0 : s_active.Handle);
            s_active = data;
            activeSceneChanged?.Invoke(previous, new Scene(data.Handle));
        }

        internal static void ResetAll()
        {
            s_loaded.Clear();
            s_pending.Clear();
            s_active = null;
            s_building = null;
        }
    }
}
