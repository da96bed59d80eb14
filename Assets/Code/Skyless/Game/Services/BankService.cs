/*
 * Holds the hold and bank UI controllers once they register through the Store methods, and routes
 * hold queries, redraws and item transfers to them. Before registration, HoldIsOpen returns false
 * and the redraw calls do nothing.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Game.Data;
using Skyless.Game.Player;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class BankService: IBankService
    {
        private HoldController _holdController;

        private BankController _bankController;

        public BankService()
        {
        }

        public void StoreHoldController(HoldController holdController)
        {
            _holdController = holdController;
        }

        public void StoreBankController(BankController bankController)
        {
            _bankController = bankController;
        }

        public bool HoldIsOpen()
        {
            if (_holdController == null)
            {
                return false;
            }
            return _holdController.IsOpen();
        }

        public void RedrawHold()
        {
            if (_holdController == null)
            {
                return;
            }
            _holdController.RedrawHoldIfOpen();
        }

        public void RedrawBank()
        {
            if (_bankController == null)
            {
                return;
            }
            _bankController.RedrawBankIfOpen();
        }

        /// <summary>
        /// Adds one of the item to the character and redraws the hold. It uses _holdController with
        /// no null check, so StoreHoldController must have run first. Items in the Scout category
        /// also trigger the zoo achievement check.
        /// </summary>
        public void TransferItemToHold(Quality item, SkylessCharacter character, IAchievementService achievementService)
        {
            character.AcquireQuality(item, 1);
            _holdController.RedrawHoldIfOpen();
            if (item.Category == Category.Scout)
            {
                achievementService.ZooCheck(Achievements.StateTriggered.Zoo);
            }
        }
    }
}
