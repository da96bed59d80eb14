// Stand-in for Steamworks.NET's SteamUserStats: there is no Steam here, so achievements are kept in memory (set only when
// the game sets them) and storing sends them nowhere.
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamUserStats
    {
        private static readonly HashSet<string> s_achieved = new HashSet<string>();

        public static bool SetAchievement(string pchName)
        {
            s_achieved.Add(pchName);
            return true;
        }

        // Without Steam there is nowhere to store to.
        public static bool StoreStats() { return false; }
    }
}
