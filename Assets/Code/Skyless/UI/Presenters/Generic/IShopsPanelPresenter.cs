/*
 * Shop panel. Init takes title and description, and ShowTips takes a bool. Content and button
 * containers can be fetched and cleared, and CloseButton and PanelCanvasGroup are settable.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Repeats several IScrollPanelPresenter members, such as GetContent and ClearContents, but
    /// extends IPanelPresenter directly, so it is not an IScrollPanelPresenter.
    /// </summary>
    public interface IShopsPanelPresenter : Interfaces.IPanelPresenter
    {
        void Init(string title, string description);
        void ShowTips(bool showTips);
        RectTransform GetContent();
        RectTransform GetButtonContainer();
        void ClearContents();
        void SetHasSecondary(bool hasSecondary);
        Button CloseButton { get; set; }
        CanvasGroup PanelCanvasGroup { get; set; }
    }
}
