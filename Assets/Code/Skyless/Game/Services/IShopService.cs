/*
 * Declares the shop operations callers rely on: finding shops by setting id, narrowing a shop
 * sequence by removing ineligible shops or shipyards, validating and processing a transaction
 * against a purchase quality, and ship trade figures. With nullable annotations enabled, the
 * reference parameters and returns here are declared non-nullable.
 */
#nullable enable
using System.Collections.Generic;
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IShopService
    {
        IEnumerable<Shop> GetShopsGivenSetting(int settingId);
        IEnumerable<Shop> RemoveIneligibleShops(IEnumerable<Shop> currentExchange);
        IEnumerable<Shop> GivenShopsFilterOutShipyards(IEnumerable<Shop> shops);
        bool IsShopAShipyard(Shop shop);
        void ProcessTransaction(Quality transactionItem, Quality purchaseQuality, int valueOfTransaction, int amountOfItemsInTransaction);
        int ReturnCharactersWealthGivenPurchaseQuality(Quality purchaseQuality);
        bool CheckTransactionsValidity(bool buying, Quality purchaseQuality, Availability item, int quantity);
        /// <summary>
        /// The returned stats type is nested inside the ShopService class, so this interface
        /// depends on that concrete class.
        /// </summary>
        ShopService.ShipTradeStats ReturnShipTradeStats(Quality ship, Quality currentShip);
        List<Availability> ReturnShipsInShop(Shop shop);
        int ReturnCurrentTrainsValue(Quality currentTrain);
        void PurchaseSfx();
    }
}
