/*
 * Builds an interaction prompt presenter from a Resources prefab, instantiated through the Zenject
 * container so its injected fields are filled. The result is parented under the given rect.
 */
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Tooltips
{
    public class InteractionPromptFactory : Factory<InteractionPromptPresenter>
    {
        private readonly DiContainer _diContainer;
        private const string _prefabPath = "Prefabs/UI/Views/Generic/InteractionPrompt";

        public InteractionPromptFactory(DiContainer diContainer)
        {
            _diContainer = diContainer;
        }

        public InteractionPromptPresenter Create(RectTransform parent)
        {
            // The prefab is loaded on every call; a wrong path makes Load return null.
            var prefab = Resources.Load<InteractionPromptPresenter>(_prefabPath);
            return _diContainer.InstantiatePrefabForComponent<InteractionPromptPresenter>(prefab, parent);
        }
    }
}
