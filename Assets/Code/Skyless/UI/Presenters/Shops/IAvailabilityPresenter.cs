/*
 * One shop line item. Initialize takes the Availability, the buy direction, the hold and bank
 * quantities, and the owning IShopPresenter. It also takes four callbacks for buying or selling to
 * the bank or the hold, an equipped flag and a completion Action. Quantity and transaction data
 * can be read back, and the item can be reset, switched between buying and selling, or stepped by
 * controller input.
 */
using System;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shops
{
    public interface IAvailabilityPresenter : IPresenter
    {
        void Initialize(Availability availability, bool buy, int playerOwnsQuantity, bool buttonInteractable, int bankQuantity, IShopPresenter presenter, Action<Quality,ShopTransactionData> buyToBank, Action<Quality,ShopTransactionData> sellFromBank, Action<Quality,ShopTransactionData> buyToHold, Action<Quality,ShopTransactionData> sellFromHold, bool equippedItem, Action transactionCallback);
        bool CurrentlySelected { get; }
        bool BuyItem { get; }
        int ReturnQuantity();
        ShopTransactionData ReturnTransactionData();
        void ProcessExchange();
        void ResetItem();
        void ResetAndUpdate(int holdQuantity, int bankQuantity);
        void SetToBuy(bool playerIsBuying, bool isBuyItem);
        Availability Availability { get; }
        Button ShopItemButton { get; set; }
        void ControllerIncrement(bool increase, bool buying);
    }
}
