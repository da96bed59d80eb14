/*
 * Trade contract for bargains, which are bought, and prospects, which are sold, each looked up by
 * int id. PlayerDocked takes the dock id and a tags string. Stock and demand are adjusted by
 * counts bought or sold and read back as ints. Hold and bazaar controllers are stored for redraws,
 * and days until refresh come back as an int.
 */
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Controllers;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IProspectsAndBargainsService
    {
        void Init();
        void StoreHoldController(HoldController holdController);
        void StoreBazaarController(BazaarController bazaarController);
        void PlayerDocked(int dockId, string tags);
        List<Bargain> ReturnPortBargains();
        Bargain ReturnBargain(int id);
        Prospect ReturnProspect(int id);
        void AdjustBargainStock(int bargainId, int bought);
        void AdjustProspectDemand(int prospectId, int sold);
        void ProcessBargainPurchase(int id, int stockBought);
        int ReturnBargainStock(int id);
        int ReturnProspectDemand(int id);
        void AbandonProspect(Prospect prospect);
        void RemoveProspect(Prospect prospect);
        void RedrawBazaarAndHoldIfOpen();
        void RedrawHoldIfOpen();
        /// <summary>
        /// Keyed by setting id, unlike the bargain-id lookups above.
        /// </summary>
        bool DoesSettingHaveBargin(int settingID);
        int DaysUntilRefresh();
    }
}
