/*
 * Holds the slot rules for equipment categories: which slots count as weapon slots, and which item
 * categories a slot accepts.
 */
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    public static class EquipmentHelper
    {
        /// <summary>
        /// Returns true for SmallWeapon and LargeWeapon slots only.
        /// </summary>
        public static bool IsForWeapon(this Slot slot)
        {
            if (slot.Category == Category.SmallWeapon)
                return true;
            
            if (slot.Category == Category.LargeWeapon)
                return true;

            return false;
        }
        
        /// <summary>
        /// A slot accepts its own category, and a LargeWeapon slot also accepts a SmallWeapon. A
        /// SmallWeapon slot does not accept a LargeWeapon.
        /// </summary>
        public static bool CanEquip(this Slot slot, Category equipmentCat)
        {
            if (slot.Category == equipmentCat)
                return true;
            
            if (slot.Category == Category.LargeWeapon && equipmentCat == Category.SmallWeapon)
                return true;
            
            return false;
        }
    }
}
