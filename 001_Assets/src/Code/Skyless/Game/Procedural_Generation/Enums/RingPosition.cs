/*
 * Enumerates three ring positions, valued 0 to 2 by declaration order.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums
{
    public enum RingPosition
    {
        Core,
        Inner,
        Outer,
    }
}
