/*
 * Exercises the footer's side panels, the header arrows and the pause menu by driving the player
 * with clicks and key presses and reading the rendered screen text. InTheGame builds most tests'
 * starting point: a fresh data folder, a new Legacy campaign game, and LeaveTheStorylet taking the
 * helm and cancelling out of the tutorial storylet so that the footer buttons work. Most
 * assertions look for bracketed labels in the Screen output. A few read quality levels or the
 * character service through Play, to confirm that a click changed the game and not just the view.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Player;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    // The footer's side panels and the pause menu through the player, once the tutorial's first storylet is left (its Return).
    [Collection("Engine")]
    public class PanelTests : PlayerTest
    {
        /// <summary>
        /// Each call makes a new temp data folder, so no two tests share a save.
        /// </summary>
        private Commands InTheGame()
        {
            return LeaveTheStorylet(Play.NewGame(Play.NewDataPath(), _output));
        }

        /// <summary>
        /// It is static and returns its argument so that the first test can apply it to a game it
        /// has already inspected; the 120 frames let the helm's storylet finish before UICancel,
        /// and the 30 after let the close settle.
        /// </summary>
        private static Commands LeaveTheStorylet(Commands player)
        {
            player.Run("click Take the helm");
            player.Run("frames 120");
            player.Run("press UICancel");
            player.Run("frames 30");
            return player;
        }

        // While a storylet that can't be left is open, the game keeps the footer's panel buttons off (FooterController.SetupTriggerBind).
        [Fact]
        public void TheFooterButtonsAreFreeOnceTheTutorialStoryletIsDone()
        {
            _player = Play.NewGame(Play.NewDataPath(), _output);
            string screen = Screen();
            // Inside the tutorial storylet the buttons render with a (disabled) suffix, and the
            // HoldToggle key does nothing either, so the locomotive's name must not appear.
            Assert.Contains("[HoldButton] (disabled)", screen);
            Assert.Contains("[OfficersButton] (disabled)", screen);
            _player.Run("press HoldToggle");
            Assert.DoesNotContain("Sparrow-class Locomotive", Screen());

            LeaveTheStorylet(_player);
            screen = Screen();
            // The disabled suffix is checked separately because Contains on "[HoldButton]" alone
            // would also match the disabled form.
            Assert.Contains("[HoldButton]", screen);
            Assert.DoesNotContain("[HoldButton] (disabled)", screen);
            Assert.DoesNotContain("[JournalButton] (disabled)", screen);
        }

        [Fact]
        public void TheHoldShowsTheLocomotiveAndItsCargoAndClosesAgain()
        {
            _player = InTheGame();
            _player.Run("press HoldToggle");
            string screen = Screen();
            Assert.Contains("Sparrow-class Locomotive", screen);
            // These gauges and counts are matched anywhere on the screen, not tied to a particular
            // row of the hold.
            Assert.Contains("[20/20]", screen);
            Assert.Contains("[100/100]", screen);
            Assert.Contains("[10]", screen);
            Assert.Contains("[MoveItem]", screen);

            // At sea, clicking the control labelled Button only brings a refusal that Close
            // dismisses; in the docked test the same click unequips the deck gun.
            _player.Run("click Button");
            Assert.Contains("You cannot change equipment unless you're docked", Screen());
            _player.Run("click Close");
            // HoldButton toggles, so a second click closes the hold.
            _player.Run("click HoldButton");
            Assert.DoesNotContain("Sparrow-class Locomotive", Screen());
        }

        [Fact]
        public void ThePossessionsPanelSwitchesWithTheHold()
        {
            _player = InTheGame();
            _player.Run("click HoldButton");
            // SwitchButton swaps the hold for the possessions panel and back, and it stays visible
            // in both.
            _player.Run("click SwitchButton");
            string screen = Screen();
            Assert.DoesNotContain("Sparrow-class Locomotive", screen);
            Assert.Contains("[SwitchButton]", screen);
            _player.Run("click SwitchButton");
            Assert.Contains("Sparrow-class Locomotive", Screen());
        }

        // Docked (the save placed at New Winchester, as the tutorial's end does, then continued): the deck gun comes off into the hold.
        [Fact]
        public void DockedTheDeckGunIsUnequippedIntoTheHold()
        {
            // This starts from a save continued while docked, so the test runs in port without
            // sailing there.
            _player = Play.DockedAtNewWinchester(_output);
            _player.Run("click HoldButton");
            var characters = Play.Resolve<ICharacterService>();
            // The [MoveItem] entries are counted before the click; afterwards the count must drop
            // by exactly one while the primary slot empties and Light Deck Gun becomes a held
            // quality at level 1.
            int items = Regex.Matches(Screen(), @"\[MoveItem\]").Count;
            Assert.True(items > 0);
            Assert.Equal("Light Deck Gun", characters.GetArmament(SlotType.Primary).AssociatedQuality.Name);

            _player.Run("click Button");
            Assert.Equal(items - 1, Regex.Matches(Screen(), @"\[MoveItem\]").Count);
            Assert.Null(characters.GetArmament(SlotType.Primary));
            Assert.Equal(1, Play.Level("Light Deck Gun"));
        }

        [Fact]
        public void JettisonDropsTheChosenCargo()
        {
            _player = InTheGame();
            _player.Run("click HoldButton");
            // Jettison mode shows a <HoldPercent: marker; the first MoveItem, once confirmed, must
            // cost exactly one Fuel, and confirming also leaves the mode, which removes the
            // marker.
            _player.Run("click JettisonButton");
            Assert.Contains("<HoldPercent:", Screen());
            int fuel = Play.Level("Fuel");
            _player.Run("click MoveItem");
            _player.Run("click ConfirmJettisonButton");
            Assert.Equal(fuel - 1, Play.Level("Fuel"));
            Assert.DoesNotContain("<HoldPercent:", Screen());
        }

        [Fact]
        public void TheJournalListsTheQuestAndItsDescription()
        {
            _player = InTheGame();
            // JournalToggle both opens and closes the journal, as the final absence of the quest
            // button shows.
            _player.Run("press JournalToggle");
            _player.Run("click The Maiden Voyage");
            string screen = Screen();
            Assert.Contains("Your first voyage as a captain.", screen);
            Assert.Contains("Sail to the port of New Winchester.", screen);
            _player.Run("press JournalToggle");
            Assert.DoesNotContain("[The Maiden Voyage]", Screen());
        }

        [Fact]
        public void TheOfficersPanelListsTheOfficerPosts()
        {
            _player = InTheGame();
            _player.Run("click OfficersButton");
            string screen = Screen();
            Assert.Contains("First Officer", screen);
            Assert.Contains("Chief Engineer", screen);
            Assert.Contains("Mascot", screen);
            // The officers panel is opened by its button but closed by the OfficersToggle key.
            _player.Run("press OfficersToggle");
            Assert.DoesNotContain("Chief Engineer", Screen());
        }

        [Fact]
        public void TheProfileShowsTheCaptainsFourAbilities()
        {
            _player = InTheGame();
            _player.Run("press ProfileToggle");
            // The profile is recognised by counting screen lines that are exactly [1]: four of
            // them, one per ability; the header-arrow test uses the same count.
            Assert.Equal(4, Screen().Split('\n').Count(l => l.Trim() == "[1]"));
        }

        [Fact]
        public void TheHeaderArrowsStepThroughTheSidePanelsAndItsExitClosesThem()
        {
            _player = InTheGame();
            _player.Run("click HoldButton");
            // The right arrow steps from the hold to the profile, then to the journal;
            // HeaderExitButton then closes the panel altogether.
            _player.Run("click HeaderRightArrow");
            string screen = Screen();
            Assert.DoesNotContain("Sparrow-class Locomotive", screen);
            Assert.Equal(4, screen.Split('\n').Count(l => l.Trim() == "[1]"));
            _player.Run("click HeaderRightArrow");
            Assert.Contains("[The Maiden Voyage]", Screen());
            _player.Run("click HeaderExitButton");
            Assert.DoesNotContain("[The Maiden Voyage]", Screen());
        }

        [Fact]
        public void ThePauseMenuResumesAndReturnsToTheTitle()
        {
            _player = InTheGame();
            // The Pause key and MenuButton open the same menu, which is recognised by its Main
            // Menu text.
            _player.Run("press Pause");
            Assert.Contains("Main Menu", Screen());
            _player.Run("click Resume");
            Assert.DoesNotContain("Main Menu", Screen());

            _player.Run("click MenuButton");
            _player.Run("click Options");
            Assert.Contains("[Graphics]", Screen());
            // UICancel from Options goes back to the pause menu, not to the game.
            _player.Run("press UICancel");
            Assert.Contains("Main Menu", Screen());
            _player.Run("click Return To Title Screen");
            // Returning to the title asks for confirmation; Yes plus 120 frames must reach the
            // title screen, which is identified by its New Game button.
            Assert.Contains("discard any progress you've made since last visiting Dock", Screen());
            _player.Run("click Yes");
            _player.Run("frames 120");
            Assert.Contains("[New Game]", Screen());
        }

        [Fact]
        public void QuitFromThePauseMenuEndsTheProgram()
        {
            _player = InTheGame();
            _player.Run("click MenuButton");
            _player.Run("click Quit");
            _player.Run("frames 90");
            // The quit is observed through EngineLoop.QuitRequested, and the 90 frames give the
            // menu time to request it.
            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
