/*
 * Slots are numbered 1 to 3, so default(SlotType), which is 0, is not a named slot.
 */
namespace Skyless.Assets.Code.Skyless.Game.Data
{
    # pragma warning disable 1591
    public enum SlotType
    {
        Primary = 1,
        Secondary = 2,
        Tertiary = 3
    }
}
