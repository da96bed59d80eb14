// Stand-in for Zenject's MonoInstallerBase and MonoInstaller<TDerived>: behaviours whose InstallBindings adds bindings to the container of the SceneContext on their GameObject.
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstallerBase : MonoBehaviour
    {
        internal DiContainer _container;

        protected DiContainer Container
        {
            get { return _container; }
        }

        public abstract void InstallBindings();
    }

    public abstract class MonoInstaller<TDerived> : MonoInstallerBase where TDerived : MonoInstaller<TDerived>
    {
    }
}
