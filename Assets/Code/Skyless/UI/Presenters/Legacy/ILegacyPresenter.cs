/*
 * The legacy screen has an Init call and otherwise only read-only references. These cover ship and
 * quality content, and left and right text content with their scroll rects and message objects.
 * They also include a cross-out transform, legacy and difficulty buttons, button text, the left
 * title, the background image and the main canvas group.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Legacy
{
    public interface ILegacyPresenter : IPresenter
    {
        void Init();
        RectTransform ShipContent { get; }
        RectTransform QualityContent { get; }
        RectTransform LeftTextContent { get; }
        RectTransform RightTextContent { get; }
        RectTransform CrossOutTransform { get; }
        Text ButtonText { get; }
        Button LegacyButton { get; }
        Button DifficultyButton { get; }
        ChromelessScrollRect RightChromelessScrollRect { get; }
        ChromelessScrollRect LeftChromelessScrollRect { get; }
        GameObject LeftMessage { get; }
        GameObject RightMessage { get; }
        Image BackgroundImage { get; }
        Text LeftTitle { get; }
        CanvasGroup MainCanvasGroup { get; }
    }
}
