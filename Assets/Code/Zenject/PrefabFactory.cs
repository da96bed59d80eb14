/*
 * Loads a prefab by its Resources path and has the DI container instantiate it with no parent
 * transform, returning the new instance's T component.
 */
using UnityEngine;

namespace Zenject
{
    public class PrefabFactory<T> where T : Component
    {
        private readonly DiContainer _container;

        public PrefabFactory(DiContainer container)
        {
            _container = container;
        }

        public T Create(string prefabPath)
        {
            var prefab = Resources.Load<GameObject>(prefabPath);
            return _container.InstantiatePrefabForComponent<T>(prefab, (Transform) null);
        }
    }
}
