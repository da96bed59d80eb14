/*
 * End-to-end checks through the running game. Each test gets a player and drives it with Run
 * command strings, such as a click on a label or a frame count. It then checks the text from
 * Screen(), quality levels from Play.Level, or presenters found in the scene. Five tests start
 * docked at New Winchester through Docked, and the two character-making tests start at the
 * captain's making instead. Every test ends by asserting that Play.Errors is empty, so anything
 * collected there fails the test even when the other checks pass.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Skyless.Tests
{
    // The captain through the player: an officer, statuses, facets and a face, a twist and a linked storylet at
    // New Winchester, and a victory that passes to a new captain.
    [Collection("Engine")]
    public class CaptainTests : PlayerTest
    {
        /// <summary>
        /// Sets _player, which the base PlayerTest holds, to a game docked at New Winchester.
        /// </summary>
        private void Docked()
        {
            _player = Play.DockedAtNewWinchester(_output);
        }

        [Fact]
        public void AnOfficerTakenOnAtThePortIsEquippedAndHerPortraitOpensHerStorylet()
        {
            Docked();
            Run("click A Sky-Sailor Seeks a Berth", "frames 60", "click Take her on as First Officer", "frames 120", "click Onwards", "frames 60",
                "click OfficersButton", "click EquipButton", "click OfficersButton", "frames 30");
            // The officer's button must be on screen before it is clicked; the text check after
            // the click shows that her storylet opened.
            Assert.Contains("[FirstOfficerBtn]", Screen());

            Run("click FirstOfficerBtn", "frames 60");
            Assert.Contains("Your First Officer looks up from her charts.", Screen());
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void TheProfileListsTheStatusesGainedAtThePort()
        {
            Docked();
            Run("click The Clockwork Arms", "frames 60", "click Stand the house a round", "frames 120", "click Onwards", "frames 60",
                "click ProfileButton", "click Renown", "click Peculiarities");
            string profile = Screen();
            Assert.Contains("Open-Handed (1)", profile);
            Assert.Contains("[A Sore Head]", profile);
            Assert.Empty(Play.Errors);
        }

        // The persona's level is spent already; the levels earned up to level 3 are two facets, one after the other.
        [Fact]
        public void ACaptainAtLevelThreeSpendsTwoLevelsOnTwoFacets()
        {
            Docked();
            // Experience is granted directly through the service instead of by playing storylets.
            Play.Resolve<ICharacterProgressionService>().AwardPlayerExp(250, false);
            Run("frames 60", "click CharProgArrowButton", "frames 60");
            // Cells as wide as the window: the facets left after the first choice fill the grid, with no dummies after them.
            var panel = Object.FindObjectOfType<CharacterProgressionPresenter>();
            panel.GridLayout.cellSize = new Vector2(1720f, 100f);
            Run("click Iron", "frames 60", "click The drill-yard", "frames 60");
            // Each is joined to its neighbours for keyboard and gamepad.
            Assert.All(panel.AvailableFacetContent.GetComponentsInChildren<AvailableFacetPresenter>(),
                f => Assert.Equal(Navigation.Mode.Explicit, f.Button.navigation.mode));
            Run("click Hearts", "frames 60", "click A kind word", "frames 60");

            Assert.Equal(3, Play.Level("Level Spend"));
            Assert.Equal(2, Play.Level("Iron"));
            Assert.Equal(2, Play.Level("Hearts"));
            Assert.DoesNotContain("[Mirrors]", Screen());
            Assert.Empty(Play.Errors);
        }

        // Each cycler steps its piece of the face back to its last option; Random picks a piece for each and its cycler says which.
        [Fact]
        public void TheFaceStagesCyclersAndRandomChangeTheFace()
        {
            _player = Play.ToTheCaptainsMaking(_output, "Merciful campaign");
            Run("click A soldier", "click Continue", "click The veteran", "click Continue", "click Wealth", "click Continue", "frames 5");
            var face = UnityEngine.Object.FindObjectOfType<CharacterCreationPresenter>();
            // pieces and names share one order, so index i pairs a face piece with the label its
            // cycler shows.
            var pieces = new[] { face.Hair, face.Hat, face.Brow, face.Nose, face.Chin, face.Outfit };
            string[] names = { "Hair", "Hat", "Brow", "Nose", "Chin", "Outfit" };

            Run("click Hair 1", "click None", "click Brow 1", "click Nose 1", "click Chin 1", "click Outfit 1");
            string[] before = { "hair6", "hat5", "brow6", "nose6", "chin6", "outfit6" };
            Assert.Equal(before, pieces.Select(p => p.Sprite.sprite.name));

            Run("click Random avatar");
            // The ?. is needed because Random can leave a piece with no sprite, which the loop
            // below expects to be shown as [None].
            Assert.NotEqual(before, pieces.Select(p => p.Sprite.sprite?.name));
            string screen = Screen();
            for (int i = 0; i < pieces.Length; i++)
            {
                var sprite = pieces[i].Sprite.sprite;
                // The label is the piece name plus the first run of digits in the sprite name: a
                // sprite named hair3 must appear as [Hair 3].
                Assert.Contains(sprite == null ? "[None]" : "[" + names[i] + " " + Regex.Match(sprite.name, @"\d+").Value + "]", screen);
            }
            Assert.Empty(Play.Errors);
        }

        // Random on each stage of the captain's making picks as a click would: an origin, its history, an ambition, a face and name.
        [Fact]
        public void RandomOnEachStageMakesACaptain()
        {
            _player = Play.ToTheCaptainsMaking(_output);
            string[] facets = { "Iron", "Hearts", "Mirrors", "Veils" };
            // Facet levels before creation, summed with Play.Level as the selector.
            int levels = facets.Sum(Play.Level);
            // Four rounds of Random and Continue cover the first four stages; the fifth stage ends
            // with Start Game instead.
            for (int stage = 1; stage < 5; stage++) Run("click Random", "frames 5", "click Continue", "frames 5");
            Run("click Random", "frames 5", "click Start Game", "frames 300");

            // Creation must add exactly three facet levels in total, and exactly one of the two
            // ambitions must be set.
            Assert.Equal(levels + 3, facets.Sum(Play.Level));
            Assert.Equal(1, Play.Level("Wealth Ambition") + Play.Level("Fame Ambition"));
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void ATwistAndALinkedStoryletPlayAtThePort()
        {
            Docked();
            // Baseline, so the check after raising the stakes can demand exactly 50 more.
            int sovereigns = Play.Level("Sovereigns");
            Run("click A Card-Sharp on the Quay", "frames 60", "click Sit down to play", "frames 120");
            Assert.Contains("[Raise the stakes]", Screen());
            Run("click Raise the stakes", "frames 120", "click Onwards", "frames 60");
            Assert.Equal(sovereigns + 50, Play.Level("Sovereigns"));

            // The clock storylet is the linked one: its text must appear before Hear his tale sets
            // the quality to 1.
            Run("click The Winchester Clock", "frames 60", "click Climb the clock tower", "frames 120");
            Assert.Contains("The old man wipes his hands and looks you over.", Screen());
            Run("click Hear his tale", "frames 120");
            Assert.Equal(1, Play.Level("The Clockkeeper's Confidant"));
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void TheVictoryStoryletLeadsToTheLegacyScreenAndANewCaptain()
        {
            Docked();
            // The same clock chain as above, then on through Hang Up Your Coat and Retire to the
            // legacy screen; after that the game must be back at choosing an origin for the new
            // captain.
            Run("click The Winchester Clock", "frames 60", "click Climb the clock tower", "frames 120", "click Hear his tale", "frames 120",
                "click Onwards", "frames 60", "click Hang Up Your Coat", "frames 60", "click Retire", "frames 300");
            Assert.Contains("A Captain at Rest", Screen());

            Run("click Continue", "frames 300", "click Skip", "frames 10");
            Assert.Contains("You have inherited", Screen());
            Run("click Continue", "frames 300");
            Assert.Contains("First, choose your origin.", Screen());
            Assert.Empty(Play.Errors);
        }
    }
}
