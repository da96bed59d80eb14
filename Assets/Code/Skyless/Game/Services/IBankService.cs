/*
 * Receives hold and bank controllers through Store calls and reports whether the hold is open. It
 * redraws either panel and moves a Quality to the hold for a character, with the achievement
 * service passed on each call.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IBankService
    {
        void StoreHoldController(HoldController holdController);
        void StoreBankController(BankController bankController);
        bool HoldIsOpen();
        void RedrawHold();
        void RedrawBank();
        void TransferItemToHold(Quality item, SkylessCharacter character, IAchievementService achievementService);
    }
}
