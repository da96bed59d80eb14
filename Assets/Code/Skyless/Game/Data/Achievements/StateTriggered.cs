/*
 * Defines nine shared Achievement instances. AchievementService passes their names to
 * SteamUserStats and keeps them in its unlocked set, so each string must match an achievement
 * configured for the game on Steam, and two instances with equal names count as one.
 */
namespace Skyless.Assets.Code.Skyless.Game.Data.Achievements
{
    public static class StateTriggered
    {
        public static readonly Achievement Officer = new Achievement("ACH_FULL_COMPLEMENT");
        public static readonly Achievement Regions = new Achievement("ACH_ALL_REGIONS");
        public static readonly Achievement Zoo = new Achievement("ACH_ZOO");
        public static readonly Achievement OverTheEdge = new Achievement("ACH_OVER_THE_EDGE");
        public static readonly Achievement AllsWell = new Achievement("ACH_ALLS_WELL");
        public static readonly Achievement FirstPort = new Achievement("ACH_FIRST_PORT");
        public static readonly Achievement FirstStorylet = new Achievement("ACH_FIRST_STORYLET");
        public static readonly Achievement EndGame = new Achievement("ACH_END_GAME");
        public static readonly Achievement Level = new Achievement("ACH_TOP_LEVEL");
    }
}
