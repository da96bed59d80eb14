/*
 * Creates presenter instances from prefabs in Resources through Zenject, so their injections are
 * filled. The prefab path comes from the presenter type itself; it is found once and then cached
 * in the factory.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.BaseClasses
{
	public class PresenterFactory<T, TInterface>:IPresenterFactory<TInterface> where T : MonoBehaviour, TInterface, new()
		where TInterface : IPresenter
	{
		private readonly DiContainer _diContainer;

		private string _prefabPath;

		public PresenterFactory(DiContainer diContainer)
		{
			_diContainer = diContainer; 
		}

		public TInterface Create(Transform transform, String prefabSuffix = null)
		{
			// The first call creates T on an inactive throwaway object only to read PrefabPath. T
			// must allow AddComponent without constructor arguments, which the error message
			// explains.
			if (string.IsNullOrEmpty(_prefabPath))
			{
				GameObject gameObject;
				T t;
				try
				{
					gameObject = new GameObject("dummy game object for: " + typeof(T).Name);
					gameObject.SetActive(false);
					t = gameObject.AddComponent<T>();
				}
				catch (Exception innerEx)
				{
					throw new Exception(typeof(T).Name + " probably has a constructor with parameters. You need to remove this and do DI with [Inject] on properties", innerEx);
				}
				
				_prefabPath = t.PrefabPath;
				UnityEngine.Object.Destroy(gameObject);
			}
			// A suffix is appended to the cached path, so a path of Panel with suffix Wide loads
			// PanelWide.
			TInterface interface1 = Create(string.IsNullOrEmpty(prefabSuffix) ? _prefabPath : _prefabPath + prefabSuffix, transform);
			return interface1;
		}

		public TInterface Create(GameObject parent)
		{
			return Create(parent.transform);
		}

		/// <summary>
		/// Loads the prefab and instantiates it under the given parent through the container, which
		/// injects into it.
		/// </summary>
		private TInterface Create(string path, Transform t)
		{
			T t1 = Resources.Load<T>(path);
			T t2 = _diContainer.InstantiatePrefabForComponent<T>(t1, t);
			return t2;
		}
	}
}
