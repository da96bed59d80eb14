using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Data.Achievements;
using Steamworks;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class AchievementService : IAchievementService
    {
        private readonly IGameState _gameState;
        private readonly HashSet<string> _unlocked = new HashSet<string>();
        private bool _playtest;

        public AchievementService(IGameState gameState)
        {
            _gameState = gameState;
        }

        public void Init()
        {
            _playtest = false;
        }

        public void PlaytestSetup()
        {
            _playtest = true;
        }

        public void SetAchievement(Achievement achievement)
        {
            if (_playtest || achievement == null || !_unlocked.Add(achievement.ApiName))
            {
                return;
            }
            if (_gameState.SteamActive)
            {
                SteamUserStats.SetAchievement(achievement.ApiName);
                SteamUserStats.StoreStats();
            }
        }

        public void EndGameAchievements()
        {
            SetAchievement(StateTriggered.EndGame);
        }

        public void StoryletEndAchievements()
        {
            SetAchievement(StateTriggered.FirstStorylet);
        }

        public void LoadSaveAchievementCheck()
        {
            if (!_gameState.SteamActive)
            {
                return;
            }
            foreach (var apiName in _unlocked)
            {
                SteamUserStats.SetAchievement(apiName);
            }
            SteamUserStats.StoreStats();
        }

        public void CheckLevelProgress()
        {
            SetAchievement(StateTriggered.Level);
        }

        public void ZooCheck(Achievement achievement)
        {
            SetAchievement(achievement);
        }

        public void OverTheEdgeCheck()
        {
            SetAchievement(StateTriggered.OverTheEdge);
        }

        public void PortCheck()
        {
            SetAchievement(StateTriggered.FirstPort);
        }

        public void AllsWellCheck()
        {
            SetAchievement(StateTriggered.AllsWell);
        }

        public void VisitedRegionsCheck(Achievement achievement)
        {
            SetAchievement(achievement);
        }

        public void DisposeOfObserveables()
        {
            _playtest = false;
        }

        public bool GogIsSignedIn()
        {
            return false;
        }
    }
}
