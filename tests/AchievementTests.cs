using System.IO;
using System.Linq;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data.Achievements;
using Skyless.Assets.Code.Skyless.Game.Services;
using Xunit;

namespace Skyless.Tests
{
    [Collection("Engine")]
    public class AchievementTests
    {
        // The state checks unlock only what the captain has earned: a captain loaded without the scout drone does not hold every
        // scout, a level gained is not the top level, the Reach is not every region.
        [Fact]
        public void AchievementsUnlockOnlyOnceTheCaptainsStateEarnsThem()
        {
            string data = Play.NewDataPath();
            Play.NewGame(data, new StringWriter());
            var drone = Play.Resolve<IQualityRepository>().Get(3103);
            Play.Resolve<ICharacterService>().CurrentCharacter.AcquireQualityAtExplicitLevel(drone, 0);
            Play.Resolve<ICharacterService>().Save(false);
            Play.Continue(data, new StringWriter());
            var achievements = (AchievementService)Play.Resolve<IAchievementService>();
            var captain = Play.Resolve<ICharacterService>().CurrentCharacter;

            achievements.ZooCheck(StateTriggered.Zoo);
            Assert.False(achievements.IsUnlocked(StateTriggered.Zoo));
            captain.AcquireQualityAtExplicitLevel(drone, 1);
            achievements.ZooCheck(StateTriggered.Zoo);
            Assert.True(achievements.IsUnlocked(StateTriggered.Zoo));

            var levels = Play.Resolve<ILevelProgression>().LevelProgression;
            var progression = Play.Resolve<ICharacterProgressionService>();
            progression.AwardPlayerExp(levels[1].TotalExpRequired, false);
            Assert.Equal(2, Play.Level(Play.Resolve<IWellKnownQualityProvider>().Level().Id));
            Assert.False(achievements.IsUnlocked(StateTriggered.Level));
            progression.AwardPlayerExp(levels.Last().TotalExpRequired, false);
            Assert.True(achievements.IsUnlocked(StateTriggered.Level));

            achievements.VisitedRegionsCheck(StateTriggered.Regions);
            Assert.False(achievements.IsUnlocked(StateTriggered.Regions));
            captain.GeneratedWorld.Regions.ForEach(r => r.Segments[0][0].Discovered = true);
            achievements.VisitedRegionsCheck(StateTriggered.Regions);
            Assert.True(achievements.IsUnlocked(StateTriggered.Regions));
            Assert.Empty(Play.Errors);
        }
    }
}
