/*
 * Builds a wrath notification presenter from a Resources prefab, instantiated through the Zenject
 * container so its injections are resolved. The result is parented under the given rect.
 */
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Tooltips
{
	public class WrathNotificationFactory : Factory<WrathNotificationPresenter>
	{
		private readonly DiContainer _diContainer;
		private const string _prefabPath = "Prefabs/UI/Views/HUD/wrath crescent";

		public WrathNotificationFactory(DiContainer diContainer)
        {
			_diContainer = diContainer;
        }

		public WrathNotificationPresenter Create(RectTransform parent)
        {
			// The prefab is reloaded on every Create call; a wrong path makes Load return null.
			var prefab = Resources.Load<WrathNotificationPresenter>(_prefabPath);
			return _diContainer.InstantiatePrefabForComponent<WrathNotificationPresenter>(prefab, parent);
        }
	}
}
