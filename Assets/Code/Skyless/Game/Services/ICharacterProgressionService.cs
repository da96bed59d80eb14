/*
 * Experience and levels: init, awarding experience flagged as exploration or not, and the current
 * total. It also gives progress into the current level, the amount needed for the next, the
 * LevelProperties for a total, and region experience chosen by major label.
 */
using Skyless.Assets.Code.Skyless.Game.Config;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ICharacterProgressionService
    {
        void InitCharacterProgressionService();
        void AwardPlayerExp(int experience, bool isExplorationExperience);
        int CurrentExperience();
        int ProgressThroughCurrLevel();
        int ExpRequiredForNextLevel();
        LevelProperties GetLevelGivenExp(int currExp);
        int ReturnExpForRegion(bool majorLabel);
    }
}
