/*
 * Creates prefab instances through the Zenject container, so the new objects receive their
 * injections, and returns the requested component; the other overloads either use no parent or
 * load the prefab from Resources by path.
 */
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public class Instantiator : IInstantiator
	{
		private readonly DiContainer _container;

		public Instantiator(DiContainer container)
		{
			_container = container;
		}

		public T Instantiate<T>(Transform parent, GameObject prefab) where T : Component
		{
			return _container.InstantiatePrefabForComponent<T>(prefab, parent);
		}

		public T Instantiate<T>(GameObject prefab) where T : Component
		{
			return Instantiate<T>((Transform) null, prefab);
		}

		public T Instantiate<T>(Transform parent, string prefabPath) where T : Component
		{
			return Instantiate<T>(parent, Resources.Load<GameObject>(prefabPath));
		}
	}
}
