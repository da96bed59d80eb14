// Stand-in for Zenject's SceneContext: when it wakes, runs the MonoInstallers on its GameObject into a new container,
// resolves the NonLazy bindings, then injects every behaviour of its scene. A SceneContext without installers (a region
// scene's) takes as parent the container of the earliest live SceneContext that has installers (the "UI" scene's).
// Build it as the first object of its scene, so that its Awake, and so the injection, comes before the other behaviours'.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class SceneContext : MonoBehaviour
    {
        private static readonly List<SceneContext> s_live = new List<SceneContext>();

        private bool _hasInstallers;

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            MonoInstallerBase[] installers = GetComponents<MonoInstallerBase>();
            _hasInstallers = installers.Length > 0;
            SceneContext parent = _hasInstallers ? null : s_live.FirstOrDefault(c => c != null && c._hasInstallers);
            s_live.Add(this);
            Container = new DiContainer(parent == null ? null : parent.Container);
            Container._scene = gameObject.scene;
            foreach (MonoInstallerBase installer in installers)
            {
                installer._container = Container;
                installer.InstallBindings();
            }
            Container.ResolveNonLazy();
            foreach (GameObject root in gameObject.scene.GetRootGameObjects())
            {
                Container.InjectGameObject(root);
            }
        }

        private void OnDestroy()
        {
            s_live.Remove(this);
        }
    }
}
