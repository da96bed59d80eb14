using Skyless.Assets.Code.Skyless.Data.Rewired;
using Skyless.Assets.Code.Skyless.UI.Environments;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.MerchantPanels;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Breadcrumbs;
using Skyless.Assets.Code.Skyless.UI.Presenters.Interstitial.Climates;
using Skyless.Assets.Code.Skyless.UI.Presenters.ShopsPanels;
using Skyless.Assets.Code.Skyless.UI.Services.Binding;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Unity.Extensions.ByTag;
using Skyless.Assets.Code.Unity.Extensions.RewiredPlayer;
using Skyless.Assets.Code.Unity.Services.Audio;
using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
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
