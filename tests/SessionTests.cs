using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    // Game after game in one run: the tutorial's end, Return To Title, a death and a legacy each hand on to a session that
    // plays on; the new game's menus let the player through.
    [Collection("Engine")]
    public class SessionTests : PlayerTest
    {
        // A Merciful captain at sea, wrecked: the wreck's storylet ends the game and the death screen offers its choices.
        private void WreckAMercifulCaptain()
        {
            _player = Play.AtSea(_output, "Merciful campaign");
            // The damage wrecks the locomotive; the waits let each storylet and screen appear
            // before the next click.
            UnityEngine.Object.FindObjectOfType<PlayerController>().ReceivedDamage(100, Vector2.zero);
            Run("frames 200", "click The end", "frames 200", "click End game", "frames 300");
        }

        [Fact]
        public void ReturnToTitleThenContinuePlaysOnAsTheDaysPass()
        {
            _player = Play.DockedAtNewWinchester(_output);
            int date = Play.Level("Date");
            // Leaves through the pause menu; "[New Game]" on screen proves the title menu is back.
            Run("press UICancel", "frames 30", "press Pause", "frames 10", "click Return To Title Screen", "frames 10", "click Yes", "frames 300");
            Assert.Contains("[New Game]", Screen());

            // 3700 frames at sea advance the date by one day, as in a single session.
            Run("click Continue", "frames 300", "press UICancel", "frames 30", "hold Vertical 120", "frames 3700");

            Assert.Equal(date + 1, Play.Level("Date"));
            Assert.Empty(Play.Errors);
        }

        // The prompt to dock, shown as the captain left the port, is faded out once she returns to the title; the next game's
        // voyage begins far from any port, with no prompt on the screen.
        [Fact]
        public void ANewGameAfterReturnToTitleShowsNoStaleDockingPrompt()
        {
            _player = Play.DockedAtNewWinchester(_output);
            Run("press UICancel", "frames 30", "hold Vertical 120");
            Assert.Contains("Dock [F]", Screen());
            Run("press Pause", "frames 10", "click Return To Title Screen", "frames 10", "click Yes", "frames 300",
                "click New Game", "frames 30", "click Legacy campaign", "frames 30", "click Accept", "frames 300");

            Assert.Contains("[Take the helm]", Screen());
            // Only the prefix is matched, so no docking prompt passes whatever key it shows.
            Assert.DoesNotContain("Dock [", Screen());
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void ASaveWaitingOnTheDeathChoicesContinuesToThem()
        {
            WreckAMercifulCaptain();
            // Quits before choosing, so the save is left waiting on the death screen's choices.
            Run("click Quit to Title Screen", "frames 300", "click Continue", "frames 300");

            string screen = Screen();
            Assert.Contains("[Resume from last autosave]", screen);
            Assert.Contains("[Pass on a legacy to a new captain]", screen);
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void AMercifulCaptainsHeirStaysMercifulAndCanPause()
        {
            WreckAMercifulCaptain();
            Run("click Pass on a legacy", "frames 300", "click Skip", "frames 10", "click Continue", "frames 300");
            Play.MakeACaptain(_player, "A poet", "Satires", "Fame", "Bea Bellamy");

            // A Legacy campaign starts with LegacyMode on; the Merciful heir keeps it off.
            Assert.False(Play.Resolve<ICharacterService>().CurrentCharacter.LegacyMode);
            Run("press Pause", "frames 10");
            Assert.Contains("[Return To Title Screen]", Screen());
        }

        [Fact]
        public void CancelInTheDifficultyMenuReturnsToTheTitleMenu()
        {
            _player = Play.Start(Play.NewDataPath(), _output);
            Run("click New Game", "frames 30", "click Merciful campaign", "frames 30", "click Cancel", "frames 30");

            Assert.Contains("[New Game]", Screen());
            Assert.Empty(Play.Errors);
        }

        // A save whose derived tally ran below what the captain holds: Continue counts it again from the locomotive.
        [Fact]
        public void ContinueCountsADerivedTallyAgain()
        {
            _player = Play.AtSea(_output);
            var characters = Play.Resolve<ICharacterService>();
            int weight = Play.Level("Weight");
            // Drops the stored Weight to 1 and saves it, so the save holds a tally below what the
            // captain carries.
            characters.CurrentCharacter.QualitiesPossessedDictionary().Single(x => x.Key.Name == "Weight").Value.Level = 1;
            characters.Save(false);

            // Continuing the same data path must count Weight again, back to its value before the
            // change.
            _player = Play.Continue(Play.Data, _output);
            Assert.Equal(weight, Play.Level("Weight"));
        }
    }
}
