/*
 * Builds the tooltip presenter from a Resources prefab, instantiated through the Zenject container
 * for injection. The result is parented under the given transform.
 */
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Tooltips
{
    public class TooltipFactory : Factory<TooltipPresenter>
    {
        private readonly DiContainer _diContainer;
        private const string _prefabPath = "Prefabs/UI/Views/Generic/Tooltip";

        public TooltipFactory(DiContainer diContainer)
        {
            _diContainer = diContainer;
        }

        public TooltipPresenter Create(Transform parent)
        {
            // The prefab is reloaded on every call; a wrong path makes Load return null.
            var prefab = Resources.Load<TooltipPresenter>(_prefabPath);
            return _diContainer.InstantiatePrefabForComponent<TooltipPresenter>(prefab, parent);
        }
    }
}
