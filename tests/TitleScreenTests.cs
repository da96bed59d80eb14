using System;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Game.Data;
using Skyless.Player;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    [Collection("Engine")]
    public class TitleScreenTests
    {
        [Fact]
        public void OptionsAreKeptInPlayerPrefsAcrossRunsUntilDefaultsAreRestored()
        {
            EngineLoop.Reset();
            string data = Path.Combine(Path.GetTempPath(), "skyless-title-tests-" + Guid.NewGuid().ToString("N"));
            EngineLoop.DataPath = data;
            var options = new PreferencesService();
            Assert.Equal(0.5f, options.MusicVol);
            options.MusicVol = 0.2f;
            options.LargeFontEnabled = true;
            options.ParallaxEnabled = false;

            EngineLoop.DataPath = data;
            var restarted = new PreferencesService();
            Assert.Equal(0.2f, restarted.MusicVol);
            Assert.True(restarted.LargeFontEnabled);
            Assert.False(restarted.ParallaxEnabled);

            restarted.RestoreDefaults();
            EngineLoop.DataPath = data;
            Assert.Equal(0.5f, new PreferencesService().MusicVol);
            Assert.True(new PreferencesService().ParallaxEnabled);
            Directory.Delete(data, true);
        }

        [Fact]
        public void CreditsEndWithEveryShippedBacker()
        {
            EngineLoop.Reset();
            var groups = Credits.Content;
            int first = groups.FindIndex(g => g.Title != null && g.Title.StartsWith("Special thanks to our Kickstarter backers"));
            Assert.True(first > 0);
            string names = string.Join(", ", groups.Skip(first).Select(g => g.Names));
            string[] backers = File.ReadAllLines(Path.Combine(EngineLoop.ResourcesPath, "Credits", "Backers.txt"));
            Assert.All(backers, b => Assert.Contains(b, names));
            Assert.Equal("Sunless Skies", groups[1].Title);
        }

        // The title screen's jobs through the player, as the README's start command runs them.
        internal static Commands Start(string data, StringWriter screen)
        {
            EngineLoop.Reset();
            EngineLoop.DataPath = data;
            Scenes.Register();
            EngineLoop.LoadFirstScene("Title Screen");
            var commands = new Commands(screen);
            commands.Run("frames 30");
            return commands;
        }

        internal static string Screen(Commands commands, StringWriter output)
        {
            output.GetStringBuilder().Clear();
            commands.Run("screen");
            return output.ToString();
        }

        internal static string NewDataPath()
        {
            return Path.Combine(Path.GetTempPath(), "skyless-title-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void TheTitleMenuShowsItsSixButtonsWithContinueAndLoadOffWithoutSaves()
        {
            var output = new StringWriter();
            string screen = Screen(Start(NewDataPath(), output), output);

            Assert.Contains("[Continue] (disabled)", screen);
            Assert.Contains("[New Game]", screen);
            Assert.Contains("[Load Game] (disabled)", screen);
            Assert.Contains("[Options]", screen);
            Assert.Contains("[Credits]", screen);
            Assert.Contains("[Exit to Desktop]", screen);
        }

        [Fact]
        public void AnOptionChangedInTheMenuIsKeptAfterARestart()
        {
            string data = NewDataPath();
            var output = new StringWriter();
            Commands player = Start(data, output);
            player.Run("click Options");
            player.Run("click Graphics");
            Assert.DoesNotContain("Large", Screen(player, output));
            player.Run("click Font Size");
            player.Run("click Back");
            player.Run("click Back");

            player = Start(data, output);
            player.Run("click Options");
            player.Run("click Graphics");
            Assert.Contains("Large", Screen(player, output));
        }

        [Fact]
        public void CreditsScrollToTheLastBackerAndCancelReturnsToTheMenu()
        {
            var output = new StringWriter();
            Commands player = Start(NewDataPath(), output);
            player.Run("click Credits");
            Assert.DoesNotContain("[Options]", Screen(player, output));
            player.Run("hold UISelect 2400");
            Assert.Contains("Juniper Knollys", Screen(player, output));

            player.Run("press UICancel");
            Assert.Contains("[Options]", Screen(player, output));
        }

        [Fact]
        public void ExitQuitsTheProgram()
        {
            var output = new StringWriter();
            Commands player = Start(NewDataPath(), output);
            player.Run("click Exit to Desktop");
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void LoadGameListsTheSavesAndDeletesOne()
        {
            string data = NewDataPath();
            var output = new StringWriter();
            Start(data, output);
            DiContainer container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
            var characters = container.Resolve<ICharacterRepository>();
            var captain = new SkylessCharacter { Name = "Ada Ashcombe", User = new User("Ada"), GeneratedWorld = new GeneratedWorld() };
            captain.CurrentArea = new Area { Id = container.Resolve<IConfiguration>().HighWildernessAreaId };
            characters.SaveOrUpdate(captain, true, characters.GetNewLineageFolder());

            Commands player = Start(data, output);
            player.Run("click Load Game");
            string screen = Screen(player, output);
            Assert.Contains("Ada Ashcombe", screen);
            Assert.Contains("[Load]", screen);

            player.Run("click Delete");
            player.Run("click Yes");
            Assert.DoesNotContain("Ada Ashcombe", Screen(player, output));
            Assert.Equal(0, UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterRepository>().SaveFolderCount());
        }

        // New Game: a Legacy campaign, the difficulty menu accepted, makes and saves the tutorial captain, then "Init Game"
        // shows the HUD, the footer and the tutorial's first storylet.
        internal static Commands NewGame(string data, StringWriter output)
        {
            Commands player = Start(data, output);
            player.Run("click New Game");
            player.Run("frames 30");
            player.Run("click Legacy campaign");
            player.Run("frames 30");
            player.Run("click Accept");
            player.Run("frames 300");
            return player;
        }

        [Fact]
        public void NewGameStartsTheTutorialVoyageInTheGame()
        {
            var output = new StringWriter();
            string screen = Screen(NewGame(NewDataPath(), output), output);

            Assert.DoesNotContain("[New Game]", screen);
            Assert.Contains("[ChartButton]", screen);
            Assert.Contains("Your first voyage begins.", screen);
            Assert.Contains("[Take the helm]", screen);
            var characters = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterService>();
            Assert.True(characters.CurrentCharacter.LegacyMode);
            Assert.Equal("Perseverance", characters.CurrentCharacter.QualitiesPossessedDictionary()
                .Single(x => x.Key.Name == "Current Locomotive").Value.EquippedPossession.Name);
        }

        [Fact]
        public void ContinueLoadsTheMostRecentSaveIntoTheGame()
        {
            string data = NewDataPath();
            var output = new StringWriter();
            NewGame(data, output);

            Commands player = Start(data, output);
            player.Run("click Continue");
            player.Run("frames 30");
            player.Run("click Ok");
            player.Run("frames 300");
            string screen = Screen(player, output);

            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Init Game").IsValid());
            Assert.DoesNotContain("[New Game]", screen);
            Assert.Contains("[Take the helm]", screen);
            var characters = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterService>();
            Assert.Equal(Path.DirectorySeparatorChar + "Lineage-1", characters.CurrentCharacter.LineageFolderName);
            Assert.True(characters.CurrentCharacter.LegacyMode);
        }
    }
}
