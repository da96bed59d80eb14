/*
 * The port index entry kinds, Area through Bank, valued 0 to 4.
 */
namespace Skyless.Assets.Code.Skyless.UI.Enums
{
    public enum PortIndexItemType
    {
        Area,
        Bazaar,
        Shop,
        Shipyard,
        Bank
    }
}
