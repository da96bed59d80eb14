/*
 * Holds an achievement's API name, fixed once constructed; AchievementService tracks achievements
 * by this name.
 */
namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public class Achievement
    {
        public Achievement(string apiName)
        {
            ApiName = apiName;
        }

        public string ApiName { get; private set; }
    }
}
