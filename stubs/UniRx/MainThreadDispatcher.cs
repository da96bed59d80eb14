// Stand-in for UniRx.MainThreadDispatcher: the hidden, never-unloaded behaviour that runs Observable.FromCoroutine's coroutines.
using UnityEngine;

namespace UniRx
{
    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher s_instance;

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
