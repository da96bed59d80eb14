/*
 * Drives a saved game through the bank, experience awards and a crossing into Albion, and asks the
 * achievement service after each step whether the matching achievement is unlocked. Some state
 * comes from clicks and presses through Run, and some is written straight into the character and
 * the services resolved from Play.
 */
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data.Achievements;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    [Collection("Engine")]
    public class AchievementTests : PlayerTest
    {
        // The state checks unlock only what the captain has earned, when the game checks it: her only scout drawn from the bank
        // is every scout, a level gained is not the top level, the Reach is not every region but Albion entered by its gate is.
        [Fact]
        public void AchievementsUnlockOnlyOnceTheCaptainsStateEarnsThem()
        {
            _player = Play.DockedAtNewWinchester(_output);
            Run("click A Dockside Wager", "frames 60", "click Open an account at Hallidges", "frames 60");
            // The quality with id 3103 is set to level 0, and one of it is placed in the bank, so
            // it is banked but not held.
            var drone = Play.Resolve<IQualityRepository>().Get(3103);
            Play.Resolve<ICharacterService>().CurrentCharacter.AcquireQualityAtExplicitLevel(drone, 0);
            Play.Resolve<ICharacterService>().CurrentCharacter.BankedItems[drone] = 1;
            // Saves, then continues from that save, and only after the reload resolves the
            // achievement service.
            Play.Resolve<ICharacterService>().Save(true);
            _player = Play.Continue(Play.Data, _output);
            var achievements = (AchievementService)Play.Resolve<IAchievementService>();

            Assert.False(achievements.IsUnlocked(StateTriggered.Zoo));
            // Drawing the single banked item from the bank is the step expected to unlock Zoo.
            Run("click ShopsBtn", "click Bank", "frames 10", "click 1", "frames 10");
            Assert.True(achievements.IsUnlocked(StateTriggered.Zoo));

            var levels = Play.Resolve<ILevelProgression>().LevelProgression;
            var progression = Play.Resolve<ICharacterProgressionService>();
            // The experience listed for the second level entry takes the captain to level 2, as
            // the next assert checks; the last entry's total is what the top level needs.
            progression.AwardPlayerExp(levels[1].TotalExpRequired, false);
            Assert.Equal(2, Play.Level(Play.Resolve<IWellKnownQualityProvider>().Level().Id));
            Assert.False(achievements.IsUnlocked(StateTriggered.Level));
            progression.AwardPlayerExp(levels.Last().TotalExpRequired, false);
            Assert.True(achievements.IsUnlocked(StateTriggered.Level));

            Assert.False(achievements.IsUnlocked(StateTriggered.Regions));
            // Marks the first segment of every region except Albion as discovered, which must not
            // unlock Regions on its own; only entering Albion afterwards should.
            Play.Resolve<ICharacterService>().CurrentCharacter.GeneratedWorld.Regions.Where(r => Play.Resolve<IWorldDataRepository>().GetRegion(r).Name != "Albion")
                .ToList().ForEach(r => r.Segments[0][0].Discovered = true);
            Run("press UICancel", "frames 10", "press Interact", "frames 60");
            // Places the locomotive at x = 3000 before the next Interact, which offers the passage
            // to Albion.
            Play.Resolve<ILocomotiveService>().PlayerTransform.position = new Vector3(3000f, 0f, 0f);
            Run("frames 30", "press Interact", "frames 60", "click Pass through to Albion", "frames 400");
            Assert.True(achievements.IsUnlocked(StateTriggered.Regions));
            Assert.Empty(Play.Errors);
        }
    }
}
