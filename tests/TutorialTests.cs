using Skyless.Assets.Code.Skyless.Game.Services;
using Xunit;

namespace Skyless.Tests
{
    // The tutorial through the player: the voyage to New Winchester that its storylets leave room for, its tips on
    // scouting, docking and a first port, and the bounds that its tutorial scene keeps.
    [Collection("Engine")]
    public class TutorialTests : PlayerTest
    {
        /// <summary>
        /// Scouting before the voyage is what makes the scout tip appear on docking. The "[Let him
        /// stay]" choice stays hidden until New Winchester is reached.
        /// </summary>
        [Fact]
        public void TheTutorialLeavesAVoyageToNewWinchesterWithItsScoutAndDockTips()
        {
            _player = Play.NewGame(Play.NewDataPath(), _output);
            Run("click Take the helm", "frames 120", "click Onwards!", "frames 300");
            Assert.DoesNotContain("[Let him stay]", Screen());

            // The scout is sent out while still at sea, so its find is reported once the
            // locomotive docks.
            Run("press Scout", "frames 330");
            Play.SailToNewWinchester(_player);
            string docked = Screen();
            Assert.Contains("Your scout has found something.", docked);
            Assert.Contains("Docked, your locomotive is safe", docked);
            Assert.Contains("Your first visit to this port.", docked);
            Assert.Contains("[Let him stay]", docked);
        }

        // The voyage's end at New Winchester moves the journal's quest on: its objective, and a description for its level.
        [Fact]
        public void TheJournalsQuestMovesOnAtTheVoyagesEnd()
        {
            _player = Play.ToTheCaptainsMaking(_output);
            Play.MakeACaptain(_player, "A soldier", "The veteran", "Wealth", "Ada Ashcombe");
            Run("press JournalToggle", "click The Maiden Voyage");
            string journal = Screen();
            Assert.Contains("[The Maiden Voyage (completed)]", journal);
            Assert.Contains("Your first voyage as a captain. You brought her safe to New Winchester.", journal);
            Assert.Contains("You reached New Winchester", journal);
            Assert.DoesNotContain("Sail to the port of New Winchester.", journal);
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void StrayingFromTheTutorialOpensItsStoryletAndTurningBackReturnsTheLocomotive()
        {
            _player = Play.NewGame(Play.NewDataPath(), _output);
            // Steering sideways and then holding Vertical for 900 frames carries the locomotive
            // past the tutorial scene's bounds, which opens the straying storylet.
            Run("click Take the helm", "frames 120", "click Onwards!", "frames 120", "axis Horizontal 1 150", "frames 120", "hold Vertical 900");
            Assert.Contains("Beyond this, the sky is not yet yours.", Screen());

            Run("click Turn back", "frames 100", "click Return home", "frames 200");
            // Returning home puts the locomotive back within 2500 units of the origin.
            Assert.True(Play.Resolve<ILocomotiveService>().PlayerTransform.position.magnitude < 2500f);
            Assert.DoesNotContain("Beyond this, the sky is not yet yours.", Screen());
        }
    }
}
