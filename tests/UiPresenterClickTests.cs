using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Skyless.Tests
{
    [Collection("Engine")]
    public class UiPresenterClickTests
    {
        [Fact]
        public void AvatarFeatureHeaderClickThroughTheEventSystemRaisesItsObservableOnlyWhileInteractable()
        {
            EngineLoop.Reset();
            var prefab = Resources.Load<AvatarFeaturePresenter>(new GameObject().AddComponent<AvatarFeaturePresenter>().PrefabPath);
            IAvatarFeaturePresenter feature = Object.Instantiate(prefab);
            var clicks = new List<Unit>();
            feature.OnClickHeader.Subscribe(clicks.Add);
            EngineLoop.RunFrames(1);
            var header = ((AvatarFeaturePresenter)feature).HeaderButton;

            ExecuteEvents.ExecuteHierarchy(header.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            header.interactable = false;
            ExecuteEvents.ExecuteHierarchy(header.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

            Assert.Single(clicks);
        }
    }
}
