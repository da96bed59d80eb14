/*
 * Declares AdvertLocation with a single member, LeaderboardRight, whose description is the same
 * name.
 */
using System.ComponentModel;

namespace Priderel.Interfaces.Enums
{
    public enum AdvertLocation
    {
        [Description(@"LeaderboardRight")]
        LeaderboardRight = 0,
    }
}
