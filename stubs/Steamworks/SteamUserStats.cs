// Stand-in for Steamworks.NET's SteamUserStats: there is no Steam here, so no achievement can be set and no stats stored;
// both answer false, as Steam's calls do when Steam isn't running.
namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool SetAchievement(string pchName) { return false; }

        public static bool StoreStats() { return false; }
    }
}
