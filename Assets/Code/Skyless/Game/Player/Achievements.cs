/*
 * Re-exposes the Zoo achievement under another namespace as the very same instance, so both names
 * refer to one object.
 */
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Game.Player
{
    public static class Achievements
    {
        public static class StateTriggered
        {
            public static readonly Achievement Zoo = global::Skyless.Assets.Code.Skyless.Game.Data.Achievements.StateTriggered.Zoo;
        }
    }
}
