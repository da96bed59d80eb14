/*
 * Declares the shipyard panel controller: initialisation, displaying a given Shop, an if-open
 * redraw, disposing its presenter, index switching and storing its index button. Its members match
 * IShopController's except the shop's stats update, so both panels are driven the same way from
 * the port index.
 */
using DG.Tweening;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UniRx;
using UnityEngine;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Enums;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface IShipyardController : IController
    {
        void DisplayShipyard(Shop shop);
        void InitController();
        void RedrawShipyardIfOpen();
        void DisposePresenter();
        void ProcessIndexSwitching();
        void StoreIndexButton(GameObject indexBtn);
    }
}
