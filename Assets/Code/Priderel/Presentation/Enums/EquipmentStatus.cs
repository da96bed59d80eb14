/*
 * NeverEquippable and None are aliases of Unequippable at 0; Equippable is 1 and Equipped is 2.
 */
namespace Priderel.Presentation.Enums
{
    public enum EquipmentStatus
    {
        Unequippable,
        Equippable,
        Equipped,
        NeverEquippable = Unequippable,
        None = Unequippable
    }
}
