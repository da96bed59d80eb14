/*
 * Holds optional references to UI panel controllers, each set by its own Assign method, and
 * forwards redraw requests to them. Every redraw helper skips a controller that was never
 * assigned, and each controller redraws only if its panel is open. UiRedraw refreshes all panels
 * with a redraw helper, starting with the hold. The narrower variants refresh the shop alone, or
 * possessions plus shop stats with or without the hold. PortIndexOpened calls
 * ProcessIndexSwitching on the controllers whose flag is false.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class UIRedrawService : IUIRedrawService
    {
        /// <summary>
        /// The shop gets either a full redraw or a stats-only update, depending on the caller.
        /// </summary>
        IShopController _shopController;
        IHoldController _holdController;
        IPossessionsController _posController;
        /// <summary>
        /// The storylet and bazaar controllers are used only by PortIndexOpened and have no redraw
        /// helper.
        /// </summary>
        private IStoryletController _storyletController;
        private IShipyardController _shipyardController;
        private IBankController _bankController;
        private IBazaarController _bazaarController;
        private IJournalController _journalController;
        private IOfficersController _officersController;
        private IProfileController _profileController;

        /// <summary>
        /// Each Assign method replaces the previous reference. Passing null turns that controller's
        /// calls into no-ops.
        /// </summary>
        public void AssignShop(IShopController shopController)
        {
            _shopController = shopController;
        }

        public void AssignHold(IHoldController holdController)
        {
            _holdController = holdController;
        }

        public void AssignPossessions(IPossessionsController posController)
        {
            _posController = posController;
        }

        public void AssignStoryletController(IStoryletController storyletController)
        {
            _storyletController = storyletController;
        }

        public void AssignShipyardController(IShipyardController shipyardController)
        {
            _shipyardController = shipyardController;
        }

        public void AssignBankController(IBankController bankController)
        {
            _bankController = bankController;
        }
        public void AssignBazaarController(IBazaarController bazaarController)
        {
            _bazaarController = bazaarController;
        }
        public void AssignJournalController(IJournalController journalController)
        {
            _journalController = journalController;
        }
        public void AssignOfficersController(IOfficersController officersController)
        {
            _officersController = officersController;
        }
        public void AssignProfileController(IProfileController profileController)
        {
            _profileController = profileController;
        }

        //Will redraw everything
        public void UiRedraw()
        {
            //So the shopowner knows when to re-dock
            HoldRedraw();

            // The remaining panels follow, each only if assigned and open. The storylet and bazaar
            // controllers are not part of this sweep.
            PosRedraw();
            ShopRedraw();
            ShipyardRedraw();
            BankRedraw();
            JournalRedraw();
            OfficersRedraw();
            ProfileRedraw();
        }

        /// <summary>
        /// Redraws only the shop and leaves every other panel untouched.
        /// </summary>
        public void UiRedrawShop()
        {
            ShopRedraw();
        }

        //Will redraw possessions and the shop
        public void UiRedrawIgnoreHoldAndShop()
        {
            PosRedraw();
            // Calls UpdateStatsIfOpen, not the full RedrawShopIfOpen.
            ShopCurrencyRedraw();
        }
        
        /// <summary>
        /// Like UiRedrawIgnoreHoldAndShop, but it refreshes the hold first.
        /// </summary>
        public void UiRedrawIgnoreShop()
        {
            //So the shopowner knows when to re-dock
            HoldRedraw();
            PosRedraw();
            ShopCurrencyRedraw();
        }

        /// <summary>
        /// A controller is called only when its flag is false and it is assigned. For example,
        /// (false, true, false, false, false) calls ProcessIndexSwitching on the storylet,
        /// shipyard, bank and bazaar controllers but not the shop.
        /// </summary>
        public void PortIndexOpened(bool area, bool shop, bool shipyard, bool bank, bool bazaar)
        {
            if(!area && _storyletController != null)
                _storyletController.ProcessIndexSwitching();
            if (!shop && _shopController != null)
                _shopController.ProcessIndexSwitching();
            if (!shipyard && _shipyardController != null)
                _shipyardController.ProcessIndexSwitching();
            if (!bank && _bankController != null)
                _bankController.ProcessIndexSwitching();
            if (!bazaar && _bazaarController != null)
                _bazaarController.ProcessIndexSwitching();
        }

        private void PosRedraw()
        {
            if (_posController != null)
            {
                _posController.RedrawPossessionsIfOpen();
            }
        }

        private void ShopRedraw()
        {
            if (_shopController != null)
            {
                _shopController.RedrawShopIfOpen();
            }
        }

        private void ShipyardRedraw()
        {
            if (_shipyardController != null)
            {
                _shipyardController.RedrawShipyardIfOpen();
            }
        }

        /// <summary>
        /// A lighter shop update than ShopRedraw.
        /// </summary>
        private void ShopCurrencyRedraw()
        {
            if (_shopController != null)
            {
                _shopController.UpdateStatsIfOpen();
            }
        }

        private void BankRedraw()
        {
            if (_bankController != null)
            {
                _bankController.RedrawBankIfOpen();
            }
        }

        private void HoldRedraw()
        {
            if (_holdController != null)
            {
                _holdController.RedrawHoldIfOpen();
            }
        }

        private void JournalRedraw()
        {
            if (_journalController != null)
            {
                _journalController.RedrawJournalIfOpen();
            }
        }

        private void OfficersRedraw()
        {
            if (_officersController != null)
            {
                _officersController.RedrawOfficersIfOpen();
            }
        }

        private void ProfileRedraw()
        {
            if (_profileController != null)
            {
                _profileController.RedrawProfileIfOpen();
            }
        }

        /// <summary>
        /// Falls back to a new empty list when no hold controller is assigned.
        /// </summary>
        public IList<IEquipment> ReturnUnslottedEquipment()
        {
            if (_holdController != null)
            {
                return _holdController.ReturnUnslottedEquipment();
            }
            return new List<IEquipment>();
        }
    }
}
