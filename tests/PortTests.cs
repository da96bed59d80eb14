/*
 * Checks port play at New Winchester through the player. Each test begins from
 * Play.DockedAtNewWinchester, a character saved past the tutorial and continued while docked. It
 * then clicks through the port's stories, the shop list and single shops, reading the screen text
 * and the character's qualities. Sovereigns and Fuel are found by quality id from the well-known
 * quality provider and read with Play.Level(int), so money and fuel don't depend on display names.
 * Some tests read the scene's dependency container directly for the docking state, prospects, the
 * equipped locomotive and banked items. Each test keeps its own StringWriter, as the class does
 * not derive from PlayerTest.
 */
using System.IO;
using System.Linq;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Player;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    // Docking at New Winchester and the port's menus, through the player.
    [Collection("Engine")]
    public class PortTests
    {
        /// <summary>
        /// The id is resolved on each call from the current scene's container, which each test
        /// replaces by starting the program anew.
        /// </summary>
        private static int Sovereigns()
        {
            return Play.Resolve<IWellKnownQualityProvider>().Sovereigns().Id;
        }

        private static int Fuel()
        {
            return Play.Resolve<IWellKnownQualityProvider>().Fuel().Id;
        }

        [Fact]
        public void ContinuingASaveAtAPortDocksThereAndShowsThePortIndex()
        {
            var output = new StringWriter();
            Commands player = Play.DockedAtNewWinchester(output);
            // The stories view is captured before ShopsBtn is clicked, so Chandlery appearing only
            // in the shop list shows that the two are separate views.
            string stories = Play.Screen(player, output);
            player.Run("click ShopsBtn");
            string shops = Play.Screen(player, output);

            Assert.Contains("A port of the Reach, under the Winchester clock.", stories);
            Assert.Contains("[A Dockside Wager]", stories);
            Assert.DoesNotContain("[Chandlery]", stories);
            Assert.Contains("[Bazaar]", shops);
            Assert.Contains("[Chandlery]", shops);
            Assert.Contains("[Armoury]", shops);
            Assert.Contains("[Shipyard]", shops);
            DiContainer container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
            Assert.True(container.Resolve<IGameState>().IsDocked.Value);
            // These setting and area ids are the ones the continued save is expected to load, and
            // they are compared as given.
            Assert.Equal(106900, container.Resolve<ICharacterService>().CurrentCharacter.Setting.Id);
            Assert.Equal(109100, container.Resolve<ICharacterService>().CurrentCharacter.CurrentArea.Id);
        }

        [Fact]
        public void AChandleryItemIsBoughtAndSoldForSovereigns()
        {
            var output = new StringWriter();
            Commands player = Play.DockedAtNewWinchester(output);
            player.Run("click ShopsBtn");
            player.Run("click Chandlery");
            // Both levels are read after the Chandlery opens, so the differences measure only the
            // purchase and the sale.
            int sovereigns = Play.Level(Sovereigns()), fuel = Play.Level(Fuel());

            // MoreButton and one frame set up the purchase that TransactionButton then makes: one
            // Fuel for 20 sovereigns.
            player.Run("click MoreButton");
            player.Run("frames 1");
            player.Run("click TransactionButton");
            Assert.Equal(sovereigns - 20, Play.Level(Sovereigns()));
            Assert.Equal(fuel + 1, Play.Level(Fuel()));

            // Selling the same Fuel back returns only 10, so after the round trip the sovereigns
            // stand 10 below the start (minus 20, plus 10) and the fuel is back where it began.
            player.Run("click SellButton");
            player.Run("click MoreSellButton");
            player.Run("frames 1");
            player.Run("click TransactionButton");
            Assert.Equal(sovereigns - 10, Play.Level(Sovereigns()));
            Assert.Equal(fuel, Play.Level(Fuel()));
        }

        [Fact]
        public void AProspectIsAcceptedAtTheBazaar()
        {
            var output = new StringWriter();
            Commands player = Play.DockedAtNewWinchester(output);
            player.Run("click ShopsBtn");
            player.Run("click Bazaar");
            Assert.Contains("Carry tea to a port that wants it.", Play.Screen(player, output));

            player.Run("click Tea for the Reach");
            player.Run("frames 10");
            var captain = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterService>().CurrentCharacter;
            // Single fails the test if the prospect id is missing from PlayerProspects or listed
            // twice.
            Assert.True(captain.PlayerProspects.Single(p => p.Prospect.Id == 500001).Accepted);
        }

        [Fact]
        public void TheShipyardComparesItsLocomotiveWithTheCaptainsOwn()
        {
            var output = new StringWriter();
            Commands player = Play.DockedAtNewWinchester(output);
            player.Run("click ShopsBtn");
            player.Run("click Shipyard");
            string screen = Play.Screen(player, output);

            Assert.Contains("Locomotives bought and traded.", screen);
            Assert.Contains("A heavy, armoured locomotive.", screen);
            Assert.Contains("[Blackwell-class Locomotive] (disabled)", screen);
        }

        // The Sparrow trades at its sell price (500) for the Wren (400); the new locomotive is then named.
        [Fact]
        public void ALocomotiveIsTradedAndRenamedAtTheShipyard()
        {
            var output = new StringWriter();
            Commands player = Play.DockedAtNewWinchester(output);
            player.Run("click ShopsBtn");
            player.Run("click Shipyard");
            int sovereigns = Play.Level(Sovereigns());

            player.Run("click Wren-class Locomotive");
            player.Run("frames 1");
            Assert.Contains("Name your locomotive", Play.Screen(player, output));
            player.Run("type Kestrel");
            player.Run("frames 1");
            player.Run("click Confirm");
            player.Run("frames 1");

            var captain = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterService>().CurrentCharacter;
            // The current locomotive is a quality whose possessed entry holds the equipped
            // possession: its quality name gives the class, and its own Name holds the name typed
            // at the prompt.
            var locomotive = captain.QualitiesPossessedDictionary()[UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<IWellKnownQualityProvider>().CurrentLocomotive()].EquippedPossession;
            Assert.Equal("Wren-class Locomotive", locomotive.AssociatedQuality.Name);
            Assert.Equal("Kestrel", locomotive.Name);
            // The Sparrow's 500 minus the Wren's 400 leaves the captain 100 sovereigns up.
            Assert.Equal(sovereigns + 100, Play.Level(Sovereigns()));
            Assert.DoesNotContain("Name your locomotive", Play.Screen(player, output));
        }

        // A shop left for the bazaar, which Cancel closes: Explore opens the port's stories again, and Interact undocks.
        [Fact]
        public void AfterAShopAndTheBazaarAreClosedExploreAndInteractStillWork()
        {
            var output = new StringWriter();
            Commands player = Play.DockedAtNewWinchester(output);
            // Chandlery is opened and then Bazaar without closing it, so a single UICancel must
            // leave the shops for Explore to bring the port's stories back.
            Play.Run(player, "click ShopsBtn", "click Chandlery", "click Bazaar", "frames 10", "press UICancel", "frames 10", "press Explore", "frames 30");
            Assert.Contains("[A Dockside Wager]", Play.Screen(player, output));

            // On the second pass, Interact after the bazaar closes must undock, which IsDocked
            // turning false shows; the empty Errors list shows that neither pass logged an
            // exception.
            Play.Run(player, "click ShopsBtn", "click Bazaar", "frames 10", "press UICancel", "frames 10", "press Interact", "frames 60");
            Assert.False(Play.Resolve<IGameState>().IsDocked.Value);
            Assert.Empty(Play.Errors);
        }

        // The port's storylet opens an account at Hallidges (Bank Storage), which shows the Bank; a hold item's click deposits one, the bank's withdraws it.
        [Fact]
        public void AnItemIsDepositedAtTheBankAndWithdrawn()
        {
            var output = new StringWriter();
            Commands player = Play.DockedAtNewWinchester(output);
            // There is no Bank entry in the shops until the storylet's account option has been
            // taken.
            Assert.DoesNotContain("[Bank]", Play.Screen(player, output));
            player.Run("click A Dockside Wager");
            player.Run("frames 60");
            player.Run("click Open an account at Hallidges");
            player.Run("frames 60");
            player.Run("click ShopsBtn");
            player.Run("click Bank");
            player.Run("frames 10");
            Assert.Contains("[Hallidges Bank]", Play.Screen(player, output));
            var captain = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterService>().CurrentCharacter;
            Assert.Empty(captain.BankedItems);

            // Clicking the hold entry labelled 10, the item's count, moves one unit: 9 stay in the
            // hold, 1 goes to the bank, and the bank's entry then reads [1].
            player.Run("click 10");
            player.Run("frames 10");
            var banked = captain.BankedItems.Single();
            Assert.Equal(1, banked.Value);
            Assert.Equal(9, Play.Level(banked.Key.Id));
            Assert.Contains("[1]", Play.Screen(player, output));

            // The banked pair was captured before this withdrawal, so its key still names the item
            // once BankedItems is empty and the hold is back to 10.
            player.Run("click 1");
            player.Run("frames 10");
            Assert.Empty(captain.BankedItems);
            Assert.Equal(10, Play.Level(banked.Key.Id));
        }

        // The debug window (editor mode, set by editor.bytes in the content folder): after Reload repositories the port's
        // stories are listed again, and its Set still sets after a Set with an empty field threw (logged, as Unity logs it).
        [Fact]
        public void AfterTheDebugWindowReloadsTheRepositoriesThePortsStoriesShowAndSetSets()
        {
            var output = new StringWriter();
            Play.DockedAtNewWinchester(output);
            // An empty editor.bytes is written into the saved game's Content folder, and only then
            // does Continue start a second program on the same data.
            File.WriteAllText(Path.Combine(Play.Data, "Content", "editor.bytes"), "");
            Commands player = Play.Continue(Play.Data, output);
            // The first click on Sovereigns 1 comes before any value is typed and throws; after
            // 500 is typed, the same click sets the level, and the shop, cancel and Explore steps
            // then reach the port's stories after the reload.
            Play.Run(player, "press Debug", "frames 5", "click Reload repositories", "frames 5", "click Sovereigns", "click Sovereigns 1",
                "type 500", "click Sovereigns 1", "click Close", "click ShopsBtn", "click Chandlery", "frames 10", "press UICancel", "frames 10", "press Explore", "frames 60");
            Assert.Equal(500, Play.Level(Sovereigns()));
            Assert.Contains("[A Dockside Wager]", Play.Screen(player, output));
            // Assert.Single requires the empty-field FormatException to be the only logged error,
            // so the reload and the second Set logged nothing.
            Assert.IsType<System.FormatException>(Assert.Single(Play.Errors));
        }
    }
}
