using DG.Tweening;
using Match3.Scripts.UI.Constants;
using Skyless.Assets.Code.Priderel.Patterns;
using Skyless.Assets.Code.Skyless.Game.Settings;
using Skyless.Assets.Code.Skyless.UI.Extensions;
using Skyless.Assets.Code.Skyless.UI.FormatTemplates;
using Skyless.Assets.Code.Skyless.UI.GamepadNavigation;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CommonPresenters;
using Skyless.Assets.Code.Skyless.UI.Presenters.Shop;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Game.Settings;
using UniRx;
using UnityEngine;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Enums;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IShopController : IController
    {
        void InitController();
        void DisplayShop(Shop shop);
        void DisposePresenter();
        void RedrawShopIfOpen();
        void ProcessIndexSwitching();
        void UpdateStatsIfOpen();
        void StoreIndexButton(GameObject indexBtn);
    }
}
