/*
 * Plays whole captain lifecycles through the player's text commands, then checks the character
 * service's qualities as well as the screen. Each test starts from a Merciful campaign tutorial
 * played to its end and a captain built by clicking through the making screens. The helpers chain:
 * PassOnALegacy expects the captain that MakeACaptainAtTheTutorialsEnd left at sea, and the level
 * test needs both before it awards experience. Frame waits sit between clicks so that each click
 * lands only after the screen it targets has been drawn.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    // Captains made, lost and succeeded through the player: the tutorial's end opens the captain's making, the captain's
    // death offers the choices and a legacy, and levels gained are spent on facets.
    [Collection("Engine")]
    public class LegacyTests : PlayerTest
    {
        // A Merciful campaign's tutorial played to its end, then the captain's making: origin, history, ambition, name.
        private void MakeACaptainAtTheTutorialsEnd()
        {
            // Play.Start clears Play.Errors, so an error asserted later in a test belongs to this
            // run only.
            _player = Play.ToTheCaptainsMaking(_output, "Merciful campaign");
            Assert.Contains("First, choose your origin.", Screen());
            // Each pick is followed by Continue and a few frames, in the same order
            // Play.MakeACaptain uses, but Start Game is held back so the test can first check that
            // its button is shown.
            Run("click A soldier", "frames 5", "click Continue", "frames 5", "click The veteran", "frames 5", "click Continue", "frames 5",
                "click Wealth", "frames 5", "click Continue", "frames 5", "type Ada Ashcombe", "click Continue", "frames 5");
            Assert.Contains("[Start Game]", Screen());
            Run("click Start Game", "frames 300");
        }

        // The captain's hull is shot to nothing; the wreck's storylet ends the game; a legacy passes to a new captain, made as the first.
        private void PassOnALegacy()
        {
            // The damage is dealt straight to the scene's PlayerController, so no enemy is needed;
            // the long frame waits that follow let the wreck's storylet and the ending screens
            // appear before each click.
            UnityEngine.Object.FindObjectOfType<PlayerController>().ReceivedDamage(100, Vector2.zero);
            Run("frames 200", "click The end", "frames 200", "click End game", "frames 300");
            string interstitial = Screen();
            Assert.Contains("[Resume from last autosave]", interstitial);
            Assert.Contains("[Pass on a legacy to a new captain]", interstitial);
            Assert.Contains("[Quit to Title Screen]", interstitial);

            // Skip dismisses a screen that comes before the inheritance notice; without the frame
            // waits, the Screen read could run before that notice is drawn.
            Run("click Pass on a legacy", "frames 300", "click Skip", "frames 10");
            Assert.Contains("You have inherited", Screen());
            Run("click Continue", "frames 300");
            Play.MakeACaptain(_player, "A poet", "Satires", "Fame", "Bea Bellamy");
        }

        [Fact]
        public void TheTutorialsEndMakesACaptainFromTheChosenOriginHistoryAndAmbitionWhoSailsOnAsTheDaysPass()
        {
            MakeACaptainAtTheTutorialsEnd();

            string port = Screen();
            Assert.Contains("A port of the Reach", port);
            Assert.Contains("[HoldButton]", port);
            Assert.DoesNotContain("(disabled)", port);
            Assert.Equal("Ada Ashcombe", Play.Resolve<ICharacterService>().CurrentCharacter.Name);
            // These are the levels that the soldier, veteran and Wealth picks are expected to
            // give; In Tutorial at 0 shows the tutorial is marked over.
            Assert.Equal(4, Play.Level("Iron"));
            Assert.Equal(1, Play.Level("Wealth Ambition"));
            Assert.Equal(0, Play.Level("In Tutorial"));
            int date = Play.Level("Date");
            int supplies = Play.Level("Supplies");

            // UICancel leaves the port, then sailing ahead and letting 3700 frames pass must cross
            // exactly one day boundary: Date rises by one and Supplies falls.
            Run("press UICancel", "frames 30", "hold Vertical 120", "frames 3700");
            Assert.Equal(date + 1, Play.Level("Date"));
            Assert.True(Play.Level("Supplies") < supplies);
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void AWreckedCaptainPassesALegacyToANewCaptain()
        {
            MakeACaptainAtTheTutorialsEnd();
            PassOnALegacy();

            Assert.Contains("A port of the Reach", Screen());
            Assert.Equal("Bea Bellamy", Play.Resolve<ICharacterService>().CurrentCharacter.Name);
            // The second captain's Sovereigns, Mirrors and Fame Ambition are read after the
            // legacy; Fame Ambition at 1 shows that the second making's ambition took effect.
            Assert.Equal(300, Play.Level("Sovereigns"));
            Assert.Equal(3, Play.Level("Mirrors"));
            Assert.Equal(1, Play.Level("Fame Ambition"));
        }

        [Fact]
        public void ALevelGainedIsSpentOnAFacet()
        {
            MakeACaptainAtTheTutorialsEnd();
            PassOnALegacy();
            // Experience is awarded directly through the progression service, and then the arrow
            // button opens the progression panel, where Iron and its drill-yard facet are picked.
            Play.Resolve<ICharacterProgressionService>().AwardPlayerExp(100, false);
            Run("frames 100", "click CharProgArrowButton", "frames 100", "click Iron", "frames 100", "click The drill-yard", "frames 100");

            // Level and Level Spend both read 2 after the spend, and Iron is read at 2.
            Assert.Equal(2, Play.Level("Level"));
            Assert.Equal(2, Play.Level("Level Spend"));
            Assert.Equal(2, Play.Level("Iron"));
        }
    }
}
