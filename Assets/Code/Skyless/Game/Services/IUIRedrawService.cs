/*
 * Declares a redraw hub for the UI. Assign methods take each panel's controller, and the redraw
 * calls come in variants that refresh everything, only the shop, everything but the shop, or
 * everything but the hold and shop.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IUIRedrawService
    {
        void UiRedraw();
        void UiRedrawShop();
        void UiRedrawIgnoreShop();
        void UiRedrawIgnoreHoldAndShop();
        void AssignShop(IShopController shopController);
        void AssignHold(IHoldController holdController);
        void AssignPossessions(IPossessionsController posController);
        void AssignStoryletController(IStoryletController storyletController);
        void AssignShipyardController(IShipyardController shipyardController);
        void AssignBankController(IBankController bankController);
        void AssignBazaarController(IBazaarController bazaarController);
        void AssignJournalController(IJournalController journalController);
        void AssignOfficersController(IOfficersController officersController);
        void AssignProfileController(IProfileController profileController);
        /// <summary>
        /// Every flag defaults to false, so callers name only the ones they need;
        /// PortIndexOpened(shop: true) leaves area, shipyard, bank and bazaar false.
        /// </summary>
        void PortIndexOpened(bool area = false, bool shop = false, bool shipyard = false, bool bank = false, bool bazaar = false);
        /// <summary>
        /// Same signature as IHoldController.ReturnUnslottedEquipment.
        /// </summary>
        IList<IEquipment> ReturnUnslottedEquipment();
    }
}
