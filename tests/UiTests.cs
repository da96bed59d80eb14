using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Skyless.Tests
{
    // The game's UI behaviours on the Unity UI, EventSystems and DOTween stand-ins, driven by the frame loop.
    [Collection("Engine")]
    public class UiTests
    {
        [Fact]
        public void ClickOnAnAvatarPieceLabelReachesItsButtonOnlyWhileInteractable()
        {
            EngineLoop.Reset();
            var model = new GameObject("Hat piece").AddComponent<AvatarPieceModel>();
            model.Button = new GameObject("Button", typeof(Button)).GetComponent<Button>();
            model.Button.transform.SetParent(model.transform);
            var label = new GameObject("Label", typeof(Text));
            label.transform.SetParent(model.Button.transform);
            model.Sprite = new GameObject("Sprite", typeof(Image)).GetComponent<Image>();
            model.Sprite.sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), Vector2.zero);
            var avatar = new GameObject("Avatar hat").AddComponent<SpriteRenderer>();
            model.SetupButton(avatar);
            EngineLoop.RunFrames(1);

            model.Button.interactable = false;
            ExecuteEvents.ExecuteHierarchy(label, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            Assert.Null(avatar.sprite);

            model.Button.interactable = true;
            GameObject handledBy = ExecuteEvents.ExecuteHierarchy(label, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            Assert.Same(model.Button.gameObject, handledBy);
            Assert.Same(model.Sprite.sprite, avatar.sprite);
        }

        [Fact]
        public void EchoBarGrowsItsFastBarFirstThenTheOthersAfterTheirDelay()
        {
            EngineLoop.Reset();
            var bars = new GameObject("Echo bar");
            bars.SetActive(false);
            var echo = bars.AddComponent<EchoBar>();
            echo.MainBar = new GameObject("Main", typeof(Image)).GetComponent<Image>();
            echo.DownBar = new GameObject("Down", typeof(Image)).GetComponent<Image>();
            echo.UpBar = new GameObject("Up", typeof(Image)).GetComponent<Image>();
            echo.UpBar.rectTransform.sizeDelta = new Vector2(200f, 10f);
            echo.DeltaThreshold = 0.1f;
            bars.SetActive(true);
            echo.SetInitialValue(0.25f);

            echo.SetValue(0.75f);
            EngineLoop.RunFrames(6);
            float upMidway = echo.UpBar.rectTransform.sizeDelta.x;
            EngineLoop.RunFrames(8);

            Assert.InRange(upMidway, 50.5f, 149.5f);
            Assert.Equal(new Vector2(150f, 10f), echo.UpBar.rectTransform.sizeDelta);
            Assert.Equal(50f, echo.MainBar.rectTransform.sizeDelta.x);
            Assert.Equal(50f, echo.DownBar.rectTransform.sizeDelta.x);

            EngineLoop.RunFrames(90);

            Assert.Equal(150f, echo.MainBar.rectTransform.sizeDelta.x, 3);
            Assert.Equal(150f, echo.DownBar.rectTransform.sizeDelta.x, 3);
        }
    }
}
