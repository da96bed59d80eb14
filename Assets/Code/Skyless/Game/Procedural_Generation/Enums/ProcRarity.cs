/*
 * Three rarity tiers: Common, Rare and Unique, valued 0 to 2.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums
{
    public enum ProcRarity
    {
        Common,
        Rare,
        Unique,
    }

}
