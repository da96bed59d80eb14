using System;
using System.IO;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Game.Data;
using Skyless.Player;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    // Captains made, lost and succeeded through the player: the tutorial's end opens the captain's making, the captain's
    // death offers the choices and a legacy, and levels gained are spent on facets.
    [Collection("Engine")]
    public class LegacyTests
    {
        private readonly StringWriter _output = new StringWriter();
        private Commands _player;

        private void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                _player.Run(line);
            }
        }

        private string Screen()
        {
            _output.GetStringBuilder().Clear();
            _player.Run("screen");
            return _output.ToString();
        }

        private static T Resolve<T>()
        {
            return UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        private static int Level(string quality)
        {
            SkylessCharacter captain = Resolve<ICharacterService>().CurrentCharacter;
            return captain.GetEffectiveQualityLevel(captain.QualitiesPossessedList.Single(x => x.AssociatedQuality.Name == quality).AssociatedQuality);
        }

        // A Merciful campaign's tutorial played to its end, then the captain's making: origin, history, ambition, name.
        private void MakeACaptainAtTheTutorialsEnd()
        {
            EngineLoop.Reset();
            EngineLoop.DataPath = Path.Combine(Path.GetTempPath(), "skyless-legacy-" + Guid.NewGuid().ToString("N"));
            Scenes.Register();
            EngineLoop.LoadFirstScene("Title Screen");
            _player = new Commands(_output);
            Run("frames 30", "click New Game", "frames 30", "click Merciful campaign", "frames 30", "click Accept", "frames 300",
                "click Take the helm", "frames 200", "click Onwards", "frames 200", "click Let him stay", "frames 200", "click Onwards", "frames 200",
                "click Step ashore", "frames 200", "click Begin", "frames 300");
            Assert.Contains("First, choose your origin.", Screen());
            Run("click A soldier", "frames 5", "click Continue", "frames 5", "click The veteran", "frames 5", "click Continue", "frames 5",
                "click Wealth", "frames 5", "click Continue", "frames 5", "type Ada Ashcombe", "click Continue", "frames 5");
            Assert.Contains("[Start Game]", Screen());
            Run("click Start Game", "frames 300");
        }

        // The captain's hull is shot to nothing; the wreck's storylet ends the game; a legacy passes to a new captain, made as the first.
        private void PassOnALegacy()
        {
            UnityEngine.Object.FindObjectOfType<PlayerController>().ReceivedDamage(100, Vector2.zero);
            Run("frames 200", "click The end", "frames 200", "click End game", "frames 300");
            string interstitial = Screen();
            Assert.Contains("[Resume from last autosave]", interstitial);
            Assert.Contains("[Pass on a legacy to a new captain]", interstitial);
            Assert.Contains("[Quit to Title Screen]", interstitial);

            Run("click Pass on a legacy", "frames 300", "click Skip", "frames 10");
            Assert.Contains("You have inherited", Screen());
            Run("click Continue", "frames 300", "click A poet", "frames 5", "click Continue", "frames 5", "click Satires", "frames 5", "click Continue", "frames 5",
                "click Fame", "frames 5", "click Continue", "frames 5", "type Bea Bellamy", "click Continue", "frames 5", "click Start Game", "frames 300");
        }

        [Fact]
        public void TheTutorialsEndMakesACaptainFromTheChosenOriginHistoryAndAmbition()
        {
            MakeACaptainAtTheTutorialsEnd();

            Assert.Contains("A port of the Reach", Screen());
            Assert.Equal("Ada Ashcombe", Resolve<ICharacterService>().CurrentCharacter.Name);
            Assert.Equal(4, Level("Iron"));
            Assert.Equal(1, Level("Wealth Ambition"));
            Assert.Equal(0, Level("In Tutorial"));
        }

        [Fact]
        public void AWreckedCaptainPassesALegacyToANewCaptain()
        {
            MakeACaptainAtTheTutorialsEnd();
            PassOnALegacy();

            Assert.Contains("A port of the Reach", Screen());
            Assert.Equal("Bea Bellamy", Resolve<ICharacterService>().CurrentCharacter.Name);
            Assert.Equal(300, Level("Sovereigns"));
            Assert.Equal(3, Level("Mirrors"));
            Assert.Equal(1, Level("Fame Ambition"));
        }

        [Fact]
        public void ALevelGainedIsSpentOnAFacet()
        {
            MakeACaptainAtTheTutorialsEnd();
            PassOnALegacy();
            Resolve<ICharacterProgressionService>().AwardPlayerExp(100, false);
            Run("frames 100", "click CharProgArrowButton", "frames 100", "click Iron", "frames 100", "click The drill-yard", "frames 100");

            Assert.Equal(2, Level("Level"));
            Assert.Equal(1, Level("Level Spend"));
            Assert.Equal(2, Level("Iron"));
        }
    }
}
