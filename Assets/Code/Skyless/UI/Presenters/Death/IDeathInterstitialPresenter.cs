/*
 * Death interstitial screen. Init takes only a title, and three RectTransforms expose the footer,
 * left and right containers that callers fill.
 */
using Candlelight.UI;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.Assertions;
using Button = UnityEngine.UI.Button;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Death
{
    public interface IDeathInterstitialPresenter : Interfaces.IPresenter
    {
        RectTransform FooterButton { get; }
        RectTransform LeftContainer { get; }
        RectTransform RightContainer { get; }
        void Init(string title);
    }
}
