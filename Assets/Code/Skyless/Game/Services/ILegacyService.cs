/*
 * Carries a character forward into a successor. CreateNewLegacyCharacter takes the last major save
 * and the old character. The Calculate methods derive inherited equipment, affiliation
 * possessions, money and experience from the old character, the last two returned as strings.
 * LegacyCharacter is get-only, so callers cannot replace it.
 */
using System.Collections.Generic;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ILegacyService
    {
        void CreateNewLegacyCharacter(SkylessCharacter lastMajorSave, SkylessCharacter oldCharacter);
        /// <summary>
        /// removeSlot is a bool passed alongside the old character; the result is a single Slot.
        /// </summary>
        Slot CalculateNewEquipment(SkylessCharacter oldCharacter, bool removeSlot);
        List<PossessionPresentation> CalculateInheritanceForAff(SkylessCharacter oldCharacter, AffiliationQualities affiliationQualities);
        string CalculateMoneyInherited(SkylessCharacter oldCharacter);
        string CalculateExpEarned(SkylessCharacter oldCharacter);
        SkylessCharacter LegacyCharacter { get; }
    }
}
