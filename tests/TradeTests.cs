using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Xunit;

namespace Skyless.Tests
{
    // Trade through the player from New Winchester: the hold's count, the shipyard's stats, and the bazaar of the Reach's
    // minor port, Lampwick Halt. A captain continued docked carries 20 goods; the deck gun and the scout drone are equipped.
    [Collection("Engine")]
    public class TradeTests : PlayerTest
    {
        // Goods take a place in the hold each (their Occupied Hold aspect); equipment only while unequipped (its -1 enhancement).
        [Fact]
        public void TheHoldCountsTheGoodsAsTheyAreBoughtAndSold()
        {
            _player = Play.DockedAtNewWinchester(_output);
            // A captain continued docked holds 20 goods in a hold of 40.
            Assert.Contains("20/40", Screen());

            // Two Fuel and one Tea add 3 goods: 20 + 3 = 23.
            Run("click ShopsBtn", "click Chandlery", "click Fuel", "click Fuel", "click Tea", "frames 1", "click TransactionButton");
            Assert.Contains("23/40", Screen());
            // Selling one good brings the count to 22.
            Run("click SellButton", "click MoreSellButton", "frames 1", "click TransactionButton");
            Assert.Contains("22/40", Screen());
            Assert.Empty(Play.Errors);
        }

        // Equipment that the Armoury sells is in the equipment library: the Heavy Cannon, bought, takes its place in the hold, goes
        // into the large slot (the Sparrow's Primary one, the deck gun going to the hold) and fires at sea, its heat (15) rising.
        [Fact]
        public void TheHeavyCannonBoughtTakesItsRoomInTheHoldGoesIntoTheLargeSlotAndFiresAtSea()
        {
            _player = Play.DockedAtNewWinchester(_output);
            var character = Play.Resolve<ICharacterService>().CurrentCharacter;
            // 1000 Sovereigns make sure the cannon can be bought.
            character.AcquireQualityAtExplicitLevel(Play.Resolve<IWellKnownQualityProvider>().Sovereigns(), 1000);
            Run("click ShopsBtn", "click Armoury", "click Heavy Cannon", "frames 1");
            Assert.Contains("/40\n21\n", Screen()); // the preview: 21 of 40 once bought
            Run("click TransactionButton", "click HoldButton");
            // The cannon, bought and unequipped, takes one place: 20 + 1 = 21.
            Assert.Contains("[21/40]", Screen());

            // Equipped and taken to sea, the count stays 21, since the cannon leaves the hold as
            // the deck gun enters it.
            Run("click Button 10", "click Button", "press UICancel", "press UICancel", "frames 10", "press Interact", "frames 60");
            Assert.Contains("21/40", Screen());
            int heat = character.Heat;
            Run("press Fire1");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<Projectile>());
            // One shot raises heat by the cannon's 15.
            Assert.Equal(heat + 15, character.Heat);
            Assert.Empty(Play.Errors);
        }

        // Over capacity (12 Supplies bought, the Sparrow traded for the Wren: 32/30) the jettison window opens, at port to be put
        // off, at sea until the excess is thrown over.
        [Fact]
        public void OverCapacityTheJettisonWindowOpensAndJettisoningTheExcessBringsTheHoldToCapacity()
        {
            _player = Play.DockedAtNewWinchester(_output);
            // Twelve Supplies make 20 + 12 = 32 goods, two more than the Wren's 30.
            Run("click ShopsBtn", "click Chandlery", "click Supplies", "click Supplies", "click Supplies", "click Supplies", "click Supplies", "click Supplies",
                "click Supplies", "click Supplies", "click Supplies", "click Supplies", "click Supplies", "click Supplies", "frames 1", "click TransactionButton",
                "click ShopsBtn", "click Shipyard", "click Wren-class Locomotive", "frames 1", "type Kestrel", "frames 1", "click Confirm", "press UICancel", "frames 10");
            Assert.Contains("<HoldPercent:", Screen());

            // Cancelling at port only puts the window off; it shows again at sea.
            Run("click CancelJettisonButton", "press Interact", "frames 60");
            string atSea = Screen();
            Assert.Contains("Dock [F]", atSea);
            Assert.Contains("<HoldPercent:", atSea);
            // Throwing over the two excess goods brings the hold to 30/30 and closes the window.
            Run("click MoveItem", "click MoveItem", "click ConfirmJettisonButton", "frames 10");
            string jettisoned = Screen();
            // Matched between newlines so a longer count such as 130/30 cannot pass.
            Assert.Contains("\n30/30\n", jettisoned);
            Assert.DoesNotContain("<HoldPercent:", jettisoned);
            Assert.Empty(Play.Errors);
        }

        // Armour, hold and quarters are the locomotive's enhancements, shown by the shipyard and had while it is the one equipped.
        [Fact]
        public void TheShipyardShowsEachLocomotivesStatsAndATradeBringsThem()
        {
            _player = Play.DockedAtNewWinchester(_output);
            Run("click ShopsBtn", "click Shipyard");
            string shipyard = Screen();
            // Each row gives the name and then the three stats on lines of their own.
            Assert.Contains("[Blackwell-class Locomotive] (disabled)\n200\n30\n80\n", shipyard);
            Assert.Contains("[Wren-class Locomotive]\n80\n15\n30\n", shipyard);

            Run("click Wren-class Locomotive", "frames 1", "type Kestrel", "frames 1", "click Confirm", "frames 1");
            string hud = Screen();
            // After the trade the HUD shows the Wren's stats in place of the Sparrow's.
            Assert.Contains("15/15", hud);
            Assert.Matches(@"\n\d+/30\n", hud);
            Assert.Empty(Play.Errors);
        }

        // Tea bought and the prospect taken at New Winchester (which saves), continued, sailed north to Lampwick Halt and docked
        // there: the prospect is delivered for its payment and completion message; the bazaar, redrawn, sells its bargain.
        [Fact]
        public void AProspectTakenAtNewWinchesterIsDeliveredAtLampwickHaltWhoseBargainLandsInTheHold()
        {
            _player = Play.DockedAtNewWinchester(_output);
            // Five Tea are bought, then the prospect is taken, which saves; Continue then reloads
            // from that save.
            Run("click ShopsBtn", "click Chandlery", "click Tea", "click Tea", "click Tea", "click Tea", "click Tea", "frames 1", "click TransactionButton",
                "click ShopsBtn", "click Bazaar", "click Tea for the Reach", "frames 10");
            _player = Play.Continue(Play.Data, _output);
            // Undocks, sails north for 240 frames and docks at Lampwick Halt.
            Run("press UICancel", "frames 10", "press Interact", "frames 60", "hold Vertical 240", "press Interact", "frames 300");
            Assert.Equal("Lampwick Halt", Play.Resolve<ICharacterService>().CurrentCharacter.Setting.Name);

            Run("click ShopsBtn", "click Bazaar", "frames 10");
            Assert.Contains("Pending Prospects", Screen());
            // Five clicks offer all five Tea for the prospect; its payment brings Sovereigns to
            // 1500.
            Run("click ProsMoreBtn", "click ProsMoreBtn", "click ProsMoreBtn", "click ProsMoreBtn", "click ProsMoreBtn", "click TransactionBtn", "frames 10");
            Assert.Equal(1500, Play.Level("Sovereigns"));
            Assert.Contains("The halt's tea-merchant counts the chests twice and pays in full.", Screen());

            Run("click Bazaar", "frames 10", "click BargMoreBtn", "click TransactionBtn", "frames 10");
            Assert.Equal(1, Play.Level("Darkbloom"));
            // The bargain costs 50 (1500 to 1450). The hold reads 20 + 5 − 5 + 1 = 21.
            Assert.Equal(1450, Play.Level("Sovereigns"));
            Assert.Contains("21/40", Screen());
            Assert.Empty(Play.Errors);
        }
    }
}
