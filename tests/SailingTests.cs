using System.IO;
using System.Linq;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    [Collection("Engine")]
    public class SailingTests
    {
        internal static T Resolve<T>()
        {
            return Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        private static int Level(string quality)
        {
            return Resolve<ICharacterService>().CurrentCharacter.QualitiesPossessedDictionary().Where(x => x.Key.Name == quality).Select(x => x.Value.Level).SingleOrDefault();
        }

        // A captain past the tutorial, at sea: New Game's captain, saved out of the tutorial, continued from the title screen.
        internal static Commands AtSea(StringWriter output)
        {
            string data = TitleScreenTests.NewDataPath();
            TitleScreenTests.NewGame(data, output);
            var characters = Resolve<ICharacterService>();
            characters.CurrentCharacter.AcquireQualityAtExplicitLevel(Resolve<IWellKnownQualityProvider>().InTutorial(), 0);
            characters.CurrentCharacter.AtEvent = null;
            characters.Save(false);

            Commands player = TitleScreenTests.Start(data, output);
            player.Run("click Continue");
            player.Run("frames 30");
            player.Run("click Ok");
            player.Run("frames 300");
            return player;
        }

        [Fact]
        public void TheLocomotiveSailsUnderThrustTurnsAndTogglesItsLights()
        {
            Commands player = AtSea(new StringWriter());
            Assert.True(SceneManager.GetSceneByName("The Reach Centre").isLoaded);
            Transform locomotive = Resolve<ILocomotiveService>().PlayerTransform;
            Vector3 start = locomotive.position;

            player.Run("hold Vertical 120");
            Assert.True(locomotive.position.y - start.y > 100f);
            Assert.True(Resolve<ICharacterService>().CurrentCharacter.PercentageThroughFuel < 1f);
            player.Run("frames 120");
            Vector3 stopped = locomotive.position;
            player.Run("frames 60");
            Assert.True(Vector3.Distance(stopped, locomotive.position) < 5f);

            float heading = locomotive.eulerAngles.z;
            player.Run("axis Horizontal 1 60");
            Assert.NotEqual(heading, locomotive.eulerAngles.z);

            Assert.True(Object.FindObjectOfType<PlayerController>().LightsOn);
            player.Run("press LightToggle");
            Assert.False(Object.FindObjectOfType<PlayerController>().LightsOn);
        }

        [Fact]
        public void UnderCruiseFuelAndSuppliesFallAndTheDateAdvancesWithTheFrames()
        {
            var output = new StringWriter();
            Commands player = AtSea(output);
            Assert.Contains("14th Mar 1905", TitleScreenTests.Screen(player, output));
            int supplies = Level("Supplies");
            float fuel = Resolve<ICharacterService>().CurrentCharacter.PercentageThroughFuel;
            Vector3 start = Resolve<ILocomotiveService>().PlayerTransform.position;

            player.Run("press Cruise");
            player.Run("frames 3700");

            Assert.True(Resolve<ILocomotiveService>().PlayerTransform.position.y - start.y > 1000f);
            Assert.True(Resolve<ICharacterService>().CurrentCharacter.PercentageThroughFuel < fuel);
            Assert.Equal(supplies - 1, Level("Supplies"));
            Assert.Equal(1, Level("Date"));
            Assert.Contains("15th Mar 1905", TitleScreenTests.Screen(player, output));
        }

        [Fact]
        public void TheChartOpensOnTheRegionsPausingTheVoyageAndCloses()
        {
            var output = new StringWriter();
            Commands player = AtSea(output);
            player.Run("click ChartButton");
            player.Run("frames 30");
            string chart = TitleScreenTests.Screen(player, output);
            Assert.Contains("Albion", chart);
            Assert.Contains("The Blue Kingdom", chart);
            Assert.True(Resolve<IGameState>().InChart);
            Assert.True(Resolve<IGameState>().GamePaused.Value);

            player.Run("press Chart");
            player.Run("frames 30");
            Assert.False(Resolve<IGameState>().InChart);
            Assert.False(Resolve<IGameState>().GamePaused.Value);
            Assert.DoesNotContain("Albion", TitleScreenTests.Screen(player, output));
        }
    }
}
