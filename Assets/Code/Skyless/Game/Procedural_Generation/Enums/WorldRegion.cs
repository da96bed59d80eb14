/*
 * Four world regions, valued 0 to 3 by declaration order.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums
{
    public enum WorldRegion
    {
        Reach,
        Albion,
        Eleutheria,
        BlueKingdom,
    }
}
