/*
 * A shipyard ship entry with two Initialize overloads. One takes each stat with its difference
 * string; the other takes current and new ShopService.ShipTradeStats. Both take the Availability,
 * the current train value, and an onTrade callback receiving Quality, the concrete
 * ShipAvailabilityPresenter, an int and Availability.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Shipyard
{
    public interface IShipAvailabilityPresenter : IPresenter
    {
        /// <summary>
        /// Slot counts and their differences arrive as strings, alongside the preferences service
        /// and the game state.
        /// </summary>
        void SetupSlot(Category cat, string slots, string slotsDiff, IPreferencesService preferencesService, IGameState gameState);
        void Initialize(Quality ship, int armour, string armourDiff, int quarters, string quartersDiff, int hold, string holdDiff, int handling, string cost, string costDiff, bool interactable, System.Action<Quality, ShipAvailabilityPresenter,int, Availability> onTrade, int currentTrainValue, Availability availability, float weight, string fuelEffDifference);
        void Initialize(Availability availability, bool canTrade, System.Action<Quality, ShipAvailabilityPresenter, int, Availability> onTrade, ShopService.ShipTradeStats currentShip, ShopService.ShipTradeStats newShip, string cost, int currentTrainValue);
        Button TradeButton { get; set; }
        bool CurrentlySelected { get; }
        Image ShipImage { get; }
    }
}
