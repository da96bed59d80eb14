using Skyless.Assets.Code.Skyless.UI.Environments;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.MerchantPanels;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Breadcrumbs;
using Skyless.Assets.Code.Skyless.UI.Presenters.Interstitial.Climates;
using Skyless.Assets.Code.Skyless.UI.Presenters.ShopsPanels;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.UI.Services;
using Skyless.Assets.Code.Skyless.UI.Services.Binding;
using Skyless.Assets.Code.Skyless.UI.Services.Debug;
using Skyless.Assets.Code.Skyless.UI.Services.PSE;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Unity.Extensions.ByTag;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Unity.Services.Audio;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IRightHandFullScrollPanelPresenter : IScrollPanelPresenter
    {
        void Init();
    }
}
