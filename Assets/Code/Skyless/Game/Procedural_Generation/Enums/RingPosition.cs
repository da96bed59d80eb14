/*
 * Names the first three ring indexes, from the core outward.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums
{
    public enum RingPosition
    {
        Core = 0,
        Middle = 1,
        Outer = 2
    }
}
