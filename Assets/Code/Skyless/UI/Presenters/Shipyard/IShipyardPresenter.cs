/*
 * The shipyard panel: Initialize with a Shop and currency, UpdateCurrency for later changes, and
 * StorePanel for the list of ship entries. It also handles tip visibility and exposes a content
 * root, a close button and a canvas group.
 */
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
  public interface IShipyardPresenter : IPanelPresenter
  {
    void StorePanel(List<IShipAvailabilityPresenter> items);
    void Initialize(Shop shop, int currency);
    void UpdateCurrency(int currency);
    void ShowTips(bool showTips);
    RectTransform ContentRoot { get;}
    Button CloseButton { get; }
    CanvasGroup ShipyardCanvasGroup { get; set; }
  }
}
