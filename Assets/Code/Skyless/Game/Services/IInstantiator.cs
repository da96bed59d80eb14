/*
 * Three generic instantiation overloads, each constrained to Component: with a parent, without
 * one, or from a prefab path.
 */
using Object = UnityEngine.Object;

using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IInstantiator
	{
		T Instantiate<T>(Transform parent,GameObject prefab) where T : Component;
		T Instantiate<T>(GameObject prefab) where T : Component;
        T Instantiate<T>(Transform parent, string prefabPath) where T : Component;
	}
}
