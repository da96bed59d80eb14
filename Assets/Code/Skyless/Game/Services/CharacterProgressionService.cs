/*
 * Tracks the current character's level from the sum of its regular and exploration experience
 * qualities. InitCharacterProgressionService must run first: it subscribes ExpChanged to changes
 * in both experience qualities and caches the current and next level entries from the level table.
 * Experience awarded through AwardPlayerExp then reaches ExpChanged through those subscriptions.
 * ExpChanged compares the sum with the cached next level, raises the Level quality through
 * LevelChange, and publishes the new total. The query methods read the same two cached entries to
 * report progress within the current level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Utilities.Logging;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class CharacterProgressionService : ICharacterProgressionService
    {
        private readonly ILocomotiveService _locomotiveService;
        private readonly ICharacterService _characterService;
        private readonly ILevelProgression _levelProgression;
        private readonly ICharacterObservable _characterObservable;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ILogger _logger;
        private readonly IAchievementService _achievementService;

        /// <summary>
        /// Holds the quality-change subscriptions so that DisposeOfObserables can end them.
        /// </summary>
        private List<IDisposable> _disposables = new();

        /// <summary>
        /// Both start as default instances, so their Stature can be read before
        /// InitCharacterProgressionService has run.
        /// </summary>
        private LevelProperties _currentLevel = new(),
            _nextLevel = new();

        public CharacterProgressionService(ILocomotiveService locomotiveService, ICharacterService characterService,
            ILevelProgression levelProgression, ICharacterObservable characterObservable,
            IWellKnownQualityProvider wellKnownQualityProvider, ILogger logger, IAchievementService achievementService)
        {
            _locomotiveService = locomotiveService;
            _characterService = characterService;
            _levelProgression = levelProgression;
            _characterObservable = characterObservable;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _achievementService = achievementService;
            _logger = logger;
        }

        public void InitCharacterProgressionService()
        {
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Experience(),
                x => { ExpChanged(); }));
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.ExplorationExperience(),
                x => { ExpChanged(); }));
            SetProgressionLevels();
        }

        /// <summary>
        /// Matches table entries by Stature against the character's Level quality. If no entry
        /// matches, FirstOrDefault yields null, for example _nextLevel at the top of the table.
        /// </summary>
        private void SetProgressionLevels()
        {
            _currentLevel = _levelProgression.LevelProgression.FirstOrDefault(x =>
                x.Stature == _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()));

            _nextLevel = _levelProgression.LevelProgression.FirstOrDefault(x =>
                x.Stature == _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()) + 1);
        }

        /// <summary>
        /// Sets Level to _nextLevel's Stature instead of adding one, so a _nextLevel that
        /// ExpChanged moved ahead can skip several levels at once. The animation plays only while
        /// the character has no InTutorial quality at level 1 or higher.
        /// </summary>
        private void LevelChange()
        {
            var levelUp = _nextLevel;
            _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Level(), levelUp.Stature);
            if (!_characterService.CurrentCharacter.HasQualityAtLevelOrHigher(_wellKnownQualityProvider.InTutorial(), 1))
                _locomotiveService.PlayerActor.PlayLevelUpAnimation();
            SetProgressionLevels();
            _achievementService.CheckLevelProgress();
        }

        public void AwardPlayerExp(int experience, bool isExplorationExperience)
        {
            _characterService.CurrentCharacter.AcquireQuality(isExplorationExperience
                ? _wellKnownQualityProvider.ExplorationExperience()
                : _wellKnownQualityProvider.Experience(), experience);
        }

        public int ReturnExpForRegion(bool majorLabel)
        {
            if (majorLabel)
                return _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion().MajorLabelExp;
            return _characterService.CurrentCharacter.GeneratedWorld.GetCurrentRegion().MinorLabelExp;
        }

        /// <summary>
        /// The total published at the end is computed again after any level change. It is also
        /// published when no level was gained.
        /// </summary>
        public void ExpChanged()
        {
            var currExp = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Experience()) +
                          _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                              _wellKnownQualityProvider.ExplorationExperience());
            // At the last table entry no level-up is tried, so _nextLevel, which may be null
            // there, is not read.
            if (_currentLevel.Stature != _levelProgression.LevelProgression.Last().Stature)
            {
                var nextLevelExp = _nextLevel.TotalExpRequired;
                if (currExp >= nextLevelExp)
                {
                    // Handles a gain that passes more than one level. For example, with
                    // TotalExpRequired 100 and ExpRequired 50, a total of 160 exceeds 150, so the
                    // target becomes the entry found by GetLevelGivenExp(160). A total of 120 just
                    // moves to the cached next level.
                    if (currExp > nextLevelExp + _nextLevel.ExpRequired)
                        _nextLevel = GetLevelGivenExp(currExp);
                    LevelChange();
                }
            }

            _characterObservable.CurrentExpChange(_characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                                      _wellKnownQualityProvider.Experience()) +
                                                  _characterService.CurrentCharacter.GetEffectiveQualityLevel(
                                                      _wellKnownQualityProvider.ExplorationExperience()));
        }

        /// <summary>
        /// Returns the last entry in table order whose TotalExpRequired is at most currExp, so it
        /// relies on the table being sorted by that value. It returns null when currExp is below
        /// every entry.
        /// </summary>
        public LevelProperties GetLevelGivenExp(int currExp)
        {
            var availableLevels = _levelProgression.LevelProgression.Where(x => x.TotalExpRequired <= currExp);
            var latestLevel = availableLevels.LastOrDefault();
            return latestLevel;
        }

        public int CurrentExperience() =>
            _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Experience()) +
            _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.ExplorationExperience());


        /// <summary>
        /// Returns the experience span of the next level, not the amount still missing. It logs a
        /// warning and returns 0 when no next entry was found.
        /// </summary>
        public int ExpRequiredForNextLevel()
        {
            if (_nextLevel != null) return _nextLevel.ExpRequired;
            _logger.LogWarning("Couldn't find characters next level!");
            return 0;
        }

        public int ProgressThroughCurrLevel()
        {
            // At the last level it returns that level's full ExpRequired, so progress reads as
            // complete. Otherwise it returns the experience gained past the current level's
            // threshold.
            if (_currentLevel.Stature == _levelProgression.LevelProgression.Last().Stature) return _levelProgression.LevelProgression.Last().ExpRequired;
            var currExp = CurrentExperience();
            var currentLevelExp = _currentLevel.TotalExpRequired;

            return currExp - currentLevelExp;
        }

        /// <summary>
        /// Replaces the list after disposing its entries, so a later
        /// InitCharacterProgressionService starts with no old subscriptions.
        /// </summary>
        private void DisposeOfObserables()
        {
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables = new List<IDisposable>();
        }
    }
}
