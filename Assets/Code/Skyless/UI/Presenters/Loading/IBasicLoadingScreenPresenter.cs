/*
 * The basic loading screen: a HyperText percentage, an image and tip chosen using a tutorial flag
 * and UI director, a call to stop the indicator, and a call to hide the background.
 */
using Candlelight;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Loading
{
    public interface IBasicLoadingScreenPresenter : IPresenter
    {
        HyperText PercentageText { get; }
        void SetImageAndTip(bool inTutorial, IUIDirector director);

        void StopIndicatorRotation();

        void HideLoadingBg();
    }
}
