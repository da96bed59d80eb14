/*
 * DLC contract: set up a dictionary, flag DlcItems as owned, check the system, assign items.
 */
using Skyless.Assets.Code.Skyless.Game.Enums;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IDlcService
    {
        void InitDlcDictionary();
        void FlagDlcAsOwned(DlcItems item);
        void CheckSystemForDlc();
        void AssignDlcItems();
    }
}
