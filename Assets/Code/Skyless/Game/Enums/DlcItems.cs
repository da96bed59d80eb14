/*
 * Downloadable content items: OwlScout is 0 and RabbitMascot is 1.
 */
# pragma warning disable 1591

namespace Skyless.Assets.Code.Skyless.Game.Enums
{
    public enum DlcItems
    {
        OwlScout,
        RabbitMascot,
    }
}
