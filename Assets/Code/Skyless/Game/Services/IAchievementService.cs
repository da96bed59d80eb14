/*
 * Achievement contract covering initialisation and checks at game end, storylet end and save load.
 * It can set a given Achievement and runs several named checks, two of which take the Achievement
 * to test. It also disposes of its observables and reports GOG sign-in.
 */
using Skyless.Assets.Code.Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IAchievementService
    {
        void Init();
        void EndGameAchievements();
        void StoryletEndAchievements();
        void LoadSaveAchievementCheck();
        void PlaytestSetup();
        void SetAchievement(Achievement achievement);
        void CheckLevelProgress();
        void ZooCheck(Achievement achievement);
        void OverTheEdgeCheck();
        void PortCheck();
        void AllsWellCheck();
        void VisitedRegionsCheck(Achievement achievement);
        void DisposeOfObserveables();
        bool GogIsSignedIn();
    }
}
