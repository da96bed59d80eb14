/*
 * Drives new games through Commands scripts, each on a fresh data path with its own StringWriter,
 * and checks the screen text and quality levels that Play reads back. AtTheStowaway replays the
 * opening shared by the branch test and the challenge theory: take the helm, go onwards, sail to
 * New Winchester, where the stowaway's storylet is waiting. The challenge theory replaces
 * Dice.Instance just before clicking, so the roll is tied to the seed. Tutorial Stage is the
 * shared thread: 2 after the helm, 3 after either branch of the stowaway.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Priderel.Core.QAssoc.BaseClasses;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Player;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    // Storylets through the player: the tutorial's first storylet, the must-event that fires by itself on docking at
    // New Winchester after the voyage, and its Iron challenge judged by the ChallengeArbiter with dice from a seeded Random.
    [Collection("Engine")]
    public class StoryletTests
    {

        /// <summary>
        /// Ends docked at New Winchester, with the stowaway's choices on screen. The 120-frame
        /// waits after each click give the storylet's result time to come up before the next click
        /// looks for its button.
        /// </summary>
        private static Commands AtTheStowaway(StringWriter output)
        {
            Commands player = Play.NewGame(Play.NewDataPath(), output);
            player.Run("click Take the helm");
            player.Run("frames 120");
            player.Run("click Onwards!");
            player.Run("frames 120");
            Play.SailToNewWinchester(player);
            return player;
        }

        [Fact]
        public void TakingTheHelmShowsItsResultAndOnwardsReturnsToTheGame()
        {
            var output = new StringWriter();
            Commands player = Play.NewGame(Play.NewDataPath(), output);
            player.Run("click Take the helm");
            player.Run("frames 120");
            string result = Play.Screen(player, output);
            Assert.Contains("Underway", result);
            Assert.Contains("The engine roars.", result);
            Assert.Contains("[Onwards!]", result);
            // A button that can't be pressed is printed with a " (disabled)" suffix, so this shows
            // the chart is locked while the result is open.
            Assert.Contains("[ChartButton] (disabled)", result);
            Assert.Equal(2, Play.Level("Tutorial Stage"));

            player.Run("click Onwards!");
            string game = Play.Screen(player, output);
            Assert.DoesNotContain("The engine roars.", game);
            Assert.DoesNotContain("[ChartButton] (disabled)", game);
            // The suffix is gone but the plain button remains, which separates "enabled" from
            // "missing".
            Assert.Contains("[ChartButton]", game);
        }

        [Fact]
        public void TheTutorialsTipOnStoryletsHidesAndComesBackOnceWithTheDockingTip()
        {
            var output = new StringWriter();
            Commands player = Play.NewGame(Play.NewDataPath(), output);
            string tip = "Stories unfold in storylets.";
            Assert.Contains(tip, Play.Screen(player, output));

            player.Run("click Hide");
            Assert.DoesNotContain(tip, Play.Screen(player, output));
            var characters = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterService>();
            // Hiding the tip records its id in the character's TutorialsViewed; the character
            // service is resolved from the scene's Zenject container.
            Assert.Contains(1001, characters.CurrentCharacter.TutorialState.TutorialsViewed);

            player.Run("click Take the helm");
            player.Run("frames 120");
            player.Run("click Onwards!");
            player.Run("frames 120");
            Play.SailToNewWinchester(player);
            // Docking brings its own tip, and the popup back with the tips it holds: the storylets' tip is not added again.
            string stowaway = Play.Screen(player, output);
            Assert.Contains("[Throw him off]", stowaway);
            // Regex.Matches counts every occurrence of the tip text, and Assert.Single fails on
            // zero or on two.
            Assert.Single(Regex.Matches(stowaway, tip));
        }

        [Fact]
        public void TheNextMustEventFiresByItselfAndABranchLeadsToItsResult()
        {
            var output = new StringWriter();
            Commands player = AtTheStowaway(output);
            string storylet = Play.Screen(player, output);
            Assert.Contains("a ragged stranger crawls out from behind the coal bunker.", storylet);
            Assert.Contains("[Throw him off]", storylet);
            Assert.Contains("[Let him stay]", storylet);

            player.Run("click Let him stay");
            player.Run("frames 120");
            string result = Play.Screen(player, output);
            Assert.Contains("He takes up a shovel without a word.", result);
            // Letting him stay moves Tutorial Stage from 2 to 3.
            Assert.Equal(3, Play.Level("Tutorial Stage"));
        }

        /// <summary>
        /// Seed 1 is the success row, where the purse brings 200 up to 210 and terror is unchanged.
        /// Seed 2 is the failure row, where sovereigns stay at 200 and terror rises by 5.
        /// </summary>
        [Theory]
        [InlineData(1, "He leaps onto a passing tender, leaving his purse behind.", 210, 0)]
        [InlineData(2, "He knocks you flat and slips away into the coal.", 200, 5)]
        public void TheIronChallengeSucceedsOrFailsOnTheRoll(int seed, string outcome, int sovereigns, int terror)
        {
            var output = new StringWriter();
            Commands player = AtTheStowaway(output);
            // The baseline is taken after the voyage, so only the challenge's own change to Terror
            // is compared.
            int terrorAtSea = Play.Level("Terror");
            Dice.Instance = new Dice(new Random(seed));
            player.Run("click Throw him off");
            player.Run("frames 200");
            string result = Play.Screen(player, output);

            Assert.Contains(outcome, result);
            // The message must appear exactly when sovereigns > 200. It is required for 210 and
            // must be absent for 200.
            Assert.Equal(sovereigns > 200, result.Contains("You've gained 10 x Sovereigns (new total 210)."));
            Assert.Equal(sovereigns, Play.Level("Sovereigns"));
            Assert.Equal(terrorAtSea + terror, Play.Level("Terror"));
            Assert.Equal(3, Play.Level("Tutorial Stage"));
        }
    }
}
