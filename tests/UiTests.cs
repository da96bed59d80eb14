/*
 * Builds an EchoBar on an inactive GameObject, so its three Image bars and threshold are assigned
 * before the component is enabled. It then steps the bar with EngineLoop frames. Widths scale from
 * UpBar's initial 200: a value of 0.25 gives 50, and 0.75 gives 150.
 */
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Skyless.Tests
{
    // The game's UI behaviours on the Unity UI, EventSystems and DOTween stand-ins, driven by the frame loop.
    [Collection("Engine")]
    public class UiTests
    {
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

            // On a rise, UpBar moves first: partway after 6 frames and at 150 after 14. Main and
            // Down hold at 50 until 90 more frames bring them to 150.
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
