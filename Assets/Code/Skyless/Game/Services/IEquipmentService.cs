/*
 * Equipment and slot contract. It lists a character's unslotted or all owned IEquipment and tries
 * to equip or unequip a Slot, reporting a Result. It also exposes slots, checks whether a Category
 * is a slot category, and verifies and matches slots. Initialise receives the character service,
 * as ICharacterUpdateHandler.Initialise also does.
 */
using System.Collections.Generic;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IEquipmentService
    {
        IEnumerable<IEquipment> GetUnslottedEquipment(SkylessCharacter character);
        IEnumerable<IEquipment> ReturnAllOwnedEquipment(SkylessCharacter character);
        Result TryEquip(Slot slot, IEquipment equipment);
        Result TryUnequip(Slot slot);
        void Initialise(ICharacterService characterService);
        IEnumerable<Slot> GetSlots();
        bool IsSlotCategory(Category cat);
        /// <summary>
        /// Returns, as an int, how many of the item with this id the character has slotted.
        /// </summary>
        int CurrentlySlottedQuantityGivenCharacterAndId(SkylessCharacter character, int id);
        void VerifyCharacterSlots();
        void EnsureLocoAndCharacterSlotsMatch();
        bool ScoutEquipped();
    }
}
