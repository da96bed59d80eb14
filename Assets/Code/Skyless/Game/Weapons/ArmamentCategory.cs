/*
 * Armament kinds, with Ranged through Mine valued 0 to 4.
 */
namespace Skyless.Assets.Code.Skyless.Game.Weapons
{
    public enum ArmamentCategory
    {
        Ranged,
        Melee,
        Ramming,
        Rocket,
        Mine,
        /// <summary>
        /// Gun and Gunfire alias Ranged's value 0, so they compare equal and cannot be separate
        /// switch cases.
        /// </summary>
        Gun = Ranged,
        Gunfire = Ranged
    }
}
