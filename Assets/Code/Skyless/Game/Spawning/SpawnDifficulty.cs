/*
 * Difficulty levels with None at 0, so each name's value equals its number; Three is 3.
 */
namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public enum SpawnDifficulty
    {
        None,
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
        Nine
    }
}
