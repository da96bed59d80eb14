/*
 * Declares the shop panel controller: initialisation, displaying a given Shop, disposing its
 * presenter, an if-open redraw, index switching, storing its index button, and a stats update
 * while open.
 */
using DG.Tweening;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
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
        /// <summary>
        /// The one member with no counterpart on IShipyardController.
        /// </summary>
        void UpdateStatsIfOpen();
        void StoreIndexButton(GameObject indexBtn);
    }
}
