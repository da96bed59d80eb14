/*
 * Two inventory states with implicit values: Normal is 0 and Expanded is 1.
 */
namespace Priderel.Interfaces.Enums
{
    public enum InventoryState
    {
        Normal,
        Expanded
    }
}
