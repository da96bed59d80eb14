/*
 * The shop panel. Initialize takes the Shop, currency, hold occupancy and capacity, and buy and
 * sell Actions. It also takes a Func<bool,bool> validity check, a transaction callback, bank
 * availability and a reset Action, and UpdateStats refreshes the numbers later. StorePanel hands
 * over the item presenters, and CurrentlySelected tracks the active one. ToHold and Buying expose
 * the chosen destination and direction, which ToggleBuySellDestination and SwitchBuyingSelling
 * change.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shops
{
    public interface IShopPresenter : IPanelPresenter
    {
        void Initialize(Shop shop, int currency, int occupiedHold, int maxHold, Action  onBuyClick, Action onSellClick, Func<bool, bool> validTransactionCheck, Action transactionCallback, bool bankAvailable, Action resetItems);
        void UpdateStats(int currency, int occupiedHold, int maxHold, bool bankAvailable);
        System.IObservable<Unit> OnCloseClick { get; }
        RectTransform AvailabilitiesContainer { get; }
        ChromelessScrollRect ScrollRect { get; }
        RectTransform FooterContainer { get; set; }

        void StorePanel(List<IAvailabilityPresenter> items);

        void TransactionValidity(bool isRoom, bool canAfford, int quantity, int priceorcost);
        
        bool ToHold { get; }
        bool Buying { get; }

        void ShowTips(bool showTips);

        CanvasGroup ShopCanvasGroup { get; set; }

        void ToggleBuySellDestination();

        IAvailabilityPresenter CurrentlySelected { get; set; }

        void SwitchBuyingSelling(bool buying);
    }
}
