/*
 * Every award goes through SetAchievement, which keeps an in-memory set of unlocked API names;
 * that set blocks repeats and answers IsUnlocked. Event hooks such as EndGameAchievements award
 * directly, while the check methods first test the current character's qualities or generated
 * world. LoadSaveAchievementCheck runs three of those checks. PlaytestSetup suppresses every award
 * until Init or DisposeOfObserveables clears the flag, and neither of them empties the unlocked
 * set.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Data.Achievements;
using Steamworks;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    // Unlocks an achievement once, when the game's event or the captain's state earns it, and hands it to Steam when Steam runs.
    public class AchievementService : IAchievementService
    {
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ILevelProgression _levelProgression;
        private readonly IScoutLibrary _scoutLibrary;
        /// <summary>
        /// Holds API names rather than Achievement objects. It starts empty for each service
        /// instance and nothing here loads it from Steam, so after a restart an award is sent to
        /// Steam again.
        /// </summary>
        private readonly HashSet<string> _unlocked = new HashSet<string>();
        /// <summary>
        /// While true, awards are dropped without being recorded, so they can still unlock once the
        /// flag is cleared.
        /// </summary>
        private bool _playtest;

        public AchievementService(IGameState gameState, ICharacterService characterService, IWellKnownQualityProvider wellKnownQualityProvider,
            ILevelProgression levelProgression, IScoutLibrary scoutLibrary)
        {
            _gameState = gameState;
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _levelProgression = levelProgression;
            _scoutLibrary = scoutLibrary;
        }

        public bool IsUnlocked(Achievement achievement)
        {
            return _unlocked.Contains(achievement.ApiName);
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
            // The playtest test comes first so nothing is recorded during a playtest. HashSet.Add
            // returns false for a name already present, which stops every repeat here.
            if (_playtest || achievement == null || !_unlocked.Add(achievement.ApiName))
            {
                return;
            }
            // The name is recorded even when Steam is inactive, so it is not sent later in this
            // session if Steam becomes active.
            if (_gameState.SteamActive)
            {
                SteamUserStats.SetAchievement(achievement.ApiName);
                // SetAchievement only changes Steam's local copy; StoreStats sends it to Steam.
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

        // A loaded captain may already have earned what the state checks test.
        public void LoadSaveAchievementCheck()
        {
            CheckLevelProgress();
            ZooCheck(StateTriggered.Zoo);
            VisitedRegionsCheck(StateTriggered.Regions);
        }

        // The captain has reached the last level of the progression.
        public void CheckLevelProgress()
        {
            // Takes the highest Stature in the table. Stature values 1 to 20 give 20; an empty
            // table makes Max throw InvalidOperationException.
            int top = _levelProgression.LevelProgression.Max(x => x.Stature);
            // The comparison is >=, so a level above the table's top also counts.
            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()) >= top)
            {
                SetAchievement(StateTriggered.Level);
            }
        }

        // The captain holds every scout of the scout library.
        public void ZooCheck(Achievement achievement)
        {
            // Requires the concrete ScoutLibrary; any other IScoutLibrary makes this cast throw
            // InvalidCastException.
            var scouts = ((ScoutLibrary)_scoutLibrary).Scouts;
            // The Count guard is needed because All is true for an empty list. A quality level
            // above zero counts as held, so three scouts with one at 0 earn nothing.
            if (scouts.Count > 0 && scouts.All(x => _characterService.CurrentCharacter.GetEffectiveQualityLevel(x.QualityId) > 0))
            {
                SetAchievement(achievement);
            }
        }

        public void OverTheEdgeCheck()
        {
            SetAchievement(StateTriggered.OverTheEdge);
        }

        // The captain is docked at a port.
        public void PortCheck()
        {
            // A null or empty port id means no port, so nothing is awarded.
            if (!string.IsNullOrEmpty(_characterService.CurrentCharacter.GeneratedWorld.CurrentPortId))
            {
                SetAchievement(StateTriggered.FirstPort);
            }
        }

        public void AllsWellCheck()
        {
            SetAchievement(StateTriggered.AllsWell);
        }

        // The captain has been in every region of the world: a segment of each discovered.
        public void VisitedRegionsCheck(Achievement achievement)
        {
            var regions = _characterService.CurrentCharacter.GeneratedWorld.Regions;
            // The Count guard stops an empty world from passing All. A region counts as soon as
            // any one segment in any of its rings is Discovered.
            if (regions.Count > 0 && regions.All(r => r.Segments.Any(ring => ring.Any(s => s.Discovered))))
            {
                SetAchievement(achievement);
            }
        }

        public void DisposeOfObserveables()
        {
            // Clears only the playtest flag; names already unlocked stay in the set.
            _playtest = false;
        }

        public bool GogIsSignedIn()
        {
            return false;
        }
    }
}
