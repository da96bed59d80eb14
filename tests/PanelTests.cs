using System.IO;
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
    public class PanelTests
    {
        private readonly StringWriter _output = new StringWriter();

        private Commands InTheGame()
        {
            return LeaveTheStorylet(Play.NewGame(Play.NewDataPath(), _output));
        }

        private static Commands LeaveTheStorylet(Commands player)
        {
            player.Run("click Take the helm");
            player.Run("frames 120");
            player.Run("press UICancel");
            player.Run("frames 30");
            return player;
        }

        private string Screen(Commands player)
        {
            return Play.Screen(player, _output);
        }

        // While a storylet that can't be left is open, the game keeps the footer's panel buttons off (FooterController.SetupTriggerBind).
        [Fact]
        public void TheFooterButtonsAreFreeOnceTheTutorialStoryletIsDone()
        {
            Commands player = Play.NewGame(Play.NewDataPath(), _output);
            string screen = Screen(player);
            Assert.Contains("[HoldButton] (disabled)", screen);
            Assert.Contains("[OfficersButton] (disabled)", screen);
            player.Run("press HoldToggle");
            Assert.DoesNotContain("Sparrow-class Locomotive", Screen(player));

            screen = Screen(LeaveTheStorylet(player));
            Assert.Contains("[HoldButton]", screen);
            Assert.DoesNotContain("[HoldButton] (disabled)", screen);
            Assert.DoesNotContain("[JournalButton] (disabled)", screen);
        }

        [Fact]
        public void TheHoldShowsTheLocomotiveAndItsCargoAndClosesAgain()
        {
            Commands player = InTheGame();
            player.Run("press HoldToggle");
            string screen = Screen(player);
            Assert.Contains("Sparrow-class Locomotive", screen);
            Assert.Contains("[20/20]", screen);
            Assert.Contains("[100/100]", screen);
            Assert.Contains("[10]", screen);
            Assert.Contains("[MoveItem]", screen);

            player.Run("click Button");
            Assert.Contains("You cannot change equipment unless you're docked", Screen(player));
            player.Run("click Close");
            player.Run("click HoldButton");
            Assert.DoesNotContain("Sparrow-class Locomotive", Screen(player));
        }

        [Fact]
        public void ThePossessionsPanelSwitchesWithTheHold()
        {
            Commands player = InTheGame();
            player.Run("click HoldButton");
            player.Run("click SwitchButton");
            string screen = Screen(player);
            Assert.DoesNotContain("Sparrow-class Locomotive", screen);
            Assert.Contains("[SwitchButton]", screen);
            player.Run("click SwitchButton");
            Assert.Contains("Sparrow-class Locomotive", Screen(player));
        }

        // Docked (the save placed at New Winchester, as the tutorial's end does, then continued): the deck gun comes off into the hold.
        [Fact]
        public void DockedTheDeckGunIsUnequippedIntoTheHold()
        {
            Commands player = Play.DockedAtNewWinchester(_output);
            player.Run("click HoldButton");
            var characters = Play.Resolve<ICharacterService>();
            int items = Regex.Matches(Screen(player), @"\[MoveItem\]").Count;
            Assert.True(items > 0);
            Assert.Equal("Light Deck Gun", characters.GetArmament(SlotType.Primary).AssociatedQuality.Name);

            player.Run("click Button");
            Assert.Equal(items - 1, Regex.Matches(Screen(player), @"\[MoveItem\]").Count);
            Assert.Null(characters.GetArmament(SlotType.Primary));
            Assert.Equal(1, Play.Level("Light Deck Gun"));
        }

        [Fact]
        public void JettisonDropsTheChosenCargo()
        {
            Commands player = InTheGame();
            player.Run("click HoldButton");
            player.Run("click JettisonButton");
            Assert.Contains("<HoldPercent:", Screen(player));
            int fuel = Play.Level("Fuel");
            player.Run("click MoveItem");
            player.Run("click ConfirmJettisonButton");
            Assert.Equal(fuel - 1, Play.Level("Fuel"));
            Assert.DoesNotContain("<HoldPercent:", Screen(player));
        }

        [Fact]
        public void TheJournalListsTheQuestAndItsDescription()
        {
            Commands player = InTheGame();
            player.Run("press JournalToggle");
            player.Run("click The Maiden Voyage");
            string screen = Screen(player);
            Assert.Contains("Your first voyage as a captain.", screen);
            Assert.Contains("Sail to the port of New Winchester.", screen);
            player.Run("press JournalToggle");
            Assert.DoesNotContain("[The Maiden Voyage]", Screen(player));
        }

        [Fact]
        public void TheOfficersPanelListsTheOfficerPosts()
        {
            Commands player = InTheGame();
            player.Run("click OfficersButton");
            string screen = Screen(player);
            Assert.Contains("First Officer", screen);
            Assert.Contains("Chief Engineer", screen);
            Assert.Contains("Mascot", screen);
            player.Run("press OfficersToggle");
            Assert.DoesNotContain("Chief Engineer", Screen(player));
        }

        [Fact]
        public void TheProfileShowsTheCaptainsFourAbilities()
        {
            Commands player = InTheGame();
            player.Run("press ProfileToggle");
            Assert.Equal(4, Screen(player).Split('\n').Count(l => l.Trim() == "[1]"));
        }

        [Fact]
        public void TheHeaderArrowsStepThroughTheSidePanelsAndItsExitClosesThem()
        {
            Commands player = InTheGame();
            player.Run("click HoldButton");
            player.Run("click HeaderRightArrow");
            string screen = Screen(player);
            Assert.DoesNotContain("Sparrow-class Locomotive", screen);
            Assert.Equal(4, screen.Split('\n').Count(l => l.Trim() == "[1]"));
            player.Run("click HeaderRightArrow");
            Assert.Contains("[The Maiden Voyage]", Screen(player));
            player.Run("click HeaderExitButton");
            Assert.DoesNotContain("[The Maiden Voyage]", Screen(player));
        }

        [Fact]
        public void ThePauseMenuResumesAndReturnsToTheTitle()
        {
            Commands player = InTheGame();
            player.Run("press Pause");
            Assert.Contains("Main Menu", Screen(player));
            player.Run("click Resume");
            Assert.DoesNotContain("Main Menu", Screen(player));

            player.Run("click MenuButton");
            player.Run("click Options");
            Assert.Contains("[Graphics]", Screen(player));
            player.Run("press UICancel");
            Assert.Contains("Main Menu", Screen(player));
            player.Run("click Return To Title Screen");
            Assert.Contains("discard any progress you've made since last visiting Dock", Screen(player));
            player.Run("click Yes");
            player.Run("frames 120");
            Assert.Contains("[New Game]", Screen(player));
        }

        [Fact]
        public void QuitFromThePauseMenuEndsTheProgram()
        {
            Commands player = InTheGame();
            player.Run("click MenuButton");
            player.Run("click Quit");
            player.Run("frames 90");
            Assert.True(EngineLoop.QuitRequested);
        }
    }
}
