/*
 * StartingNames holds eight names; readonly fixes only the array reference, so its entries can
 * still be overwritten.
 */
namespace Skyless.Assets.Code.Skyless.Game.Config
{
    public static class LocomotiveConstants
    {
        public static readonly string[] StartingNames =
        {
            "Perseverance",
            "Hearthlight",
            "Coal Sparrow",
            "Morning Star",
            "Iron Hymn",
            "Lantern",
            "Brass Comet",
            "Steadfast"
        };
    }
}
