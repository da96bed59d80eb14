/*
 * Tests of the title screen and what its menus lead to. Most tests start the engine on a data path
 * from Play.NewDataPath, drive the UI with text commands such as "click Options" or "hold UISelect
 * 2400" through a Commands object, and read the rendered screen text back from a StringWriter.
 * Some tests resolve services from the Zenject SceneContext container to create or inspect saves
 * and the current character directly. All of them share static EngineLoop state such as DataPath
 * and QuitRequested.
 */
using System;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Presenters.Credits;
using Skyless.Game.Data;
using Skyless.Player;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so they never change the static
    /// EngineLoop state at the same moment.
    /// </summary>
    [Collection("Engine")]
    public class TitleScreenTests
    {
        [Fact]
        public void OptionsAreKeptInPlayerPrefsAcrossRunsUntilDefaultsAreRestored()
        {
            EngineLoop.Reset();
            // The Guid in "N" format gives each run its own folder, so stored preferences from
            // other runs can't affect the checks, and the folder is deleted at the end.
            string data = Path.Combine(Path.GetTempPath(), "skyless-title-tests-" + Guid.NewGuid().ToString("N"));
            EngineLoop.DataPath = data;
            var options = new PreferencesService();
            // 0.5 is the default music volume, checked before anything has been written.
            Assert.Equal(0.5f, options.MusicVol);
            options.MusicVol = 0.2f;
            options.LargeFontEnabled = true;
            options.ParallaxEnabled = false;

            // Setting DataPath to the same folder and building a new service simulates a restart
            // that must read back the three values written above.
            EngineLoop.DataPath = data;
            var restarted = new PreferencesService();
            Assert.Equal(0.2f, restarted.MusicVol);
            Assert.True(restarted.LargeFontEnabled);
            Assert.False(restarted.ParallaxEnabled);

            // After RestoreDefaults, new instances must read the defaults again: volume 0.5 and
            // parallax on.
            restarted.RestoreDefaults();
            EngineLoop.DataPath = data;
            Assert.Equal(0.5f, new PreferencesService().MusicVol);
            Assert.True(new PreferencesService().ParallaxEnabled);
            Directory.Delete(data, true);
        }

        [Fact]
        public void CreditsEndWithEveryShippedBackerInGroupsOfWholeNames()
        {
            EngineLoop.Reset();
            var groups = Credits.Content;
            // The backers' heading must come after index 0, because the intro block and the game's
            // title come before it.
            int first = groups.FindIndex(g => g.Title != null && g.Title.StartsWith("Special thanks to our Kickstarter backers"));
            Assert.True(first > 0);
            // Every group from the heading on is split on ", " and the parts are joined into one
            // list, for example "A, B" and "C" give A, B, C. A name cut across two groups would
            // then fail to match.
            string[] listed = groups.Skip(first).SelectMany(g => g.Names.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            // Blank lines in Backers.txt are dropped, and the order must match the credits
            // exactly.
            string[] backers = File.ReadAllLines(Path.Combine(EngineLoop.ResourcesPath, "Credits", "Backers.txt")).Where(n => n.Length > 0).ToArray();
            Assert.Equal(backers, listed);
            Assert.Equal("Sunless Skies", groups[1].Title);
        }

        [Fact]
        public void TheTitleMenuShowsItsSixButtonsWithContinueAndLoadOffWithoutSaves()
        {
            var output = new StringWriter();
            // The data path has no saves, so Continue and Load Game must show as disabled.
            string screen = Play.Screen(Play.Start(Play.NewDataPath(), output), output);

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
            string data = Play.NewDataPath();
            var output = new StringWriter();
            Commands player = Play.Start(data, output);
            player.Run("click Options");
            player.Run("click Graphics");
            // The font size is not Large by default. One click on Font Size must make it Large,
            // and the two Backs leave the menus before the restart.
            Assert.DoesNotContain("Large", Play.Screen(player, output));
            player.Run("click Font Size");
            player.Run("click Back");
            player.Run("click Back");

            // Starting again on the same data path has to show the option that was stored.
            player = Play.Start(data, output);
            player.Run("click Options");
            player.Run("click Graphics");
            Assert.Contains("Large", Play.Screen(player, output));
        }

        [Fact]
        public void TheControlsScreenShowsTheKeysOfEachAction()
        {
            var output = new StringWriter();
            Commands player = Play.Start(Play.NewDataPath(), output);
            player.Run("click Options");
            player.Run("click Controls");

            Assert.Contains("Interact: F", Play.Screen(player, output));
            // Play.Errors must stay empty while the controls screen is shown.
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void CreditsScrollToTheLastBackerAndCancelReturnsToTheMenu()
        {
            var output = new StringWriter();
            Commands player = Play.Start(Play.NewDataPath(), output);
            // One frame passes so the credits presenter can build its entries before they are
            // inspected.
            Play.Run(player, "click Credits", "frames 1");
            Assert.DoesNotContain("[Options]", Play.Screen(player, output));
            // The first block is the intro's, before the game's title.
            var first = UnityEngine.Object.FindObjectOfType<CreditsPresenter>().Container.GetComponentsInChildren<CreditEntryPresenter>().First();
            // The intro group's names appear in the first entry wrapped in sub2 tags.
            Assert.Equal("<sub2>" + Credits.Content[0].Names + "</sub2>", first.NameText.text);
            // Holding UISelect this long must scroll the credits far enough to show the last
            // backer.
            player.Run("hold UISelect 2400");
            Assert.Contains("Juniper Knollys", Play.Screen(player, output));

            // UICancel must leave the credits and bring the main menu, with Options, back.
            player.Run("press UICancel");
            Assert.Contains("[Options]", Play.Screen(player, output));
        }

        [Fact]
        public void ExitQuitsTheProgram()
        {
            var output = new StringWriter();
            Commands player = Play.Start(Play.NewDataPath(), output);
            player.Run("click Exit to Desktop");
            // Exit is checked through the engine's QuitRequested flag.
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void LoadGameListsTheSavesAndDeletesOne()
        {
            string data = Play.NewDataPath();
            var output = new StringWriter();
            Play.Start(data, output);
            // The save is written directly through the repository of the running scene. The engine
            // is then started again so the title screen finds it.
            DiContainer container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
            var characters = container.Resolve<ICharacterRepository>();
            var captain = new SkylessCharacter { Name = "Ada Ashcombe", User = new User("Ada"), GeneratedWorld = new GeneratedWorld() };
            // The captain's area is the high wilderness id read from the configuration.
            captain.CurrentArea = new Area { Id = container.Resolve<IConfiguration>().HighWildernessAreaId };
            characters.SaveOrUpdate(captain, true, characters.GetNewLineageFolder());

            Commands player = Play.Start(data, output);
            player.Run("click Load Game");
            string screen = Play.Screen(player, output);
            Assert.Contains("Ada Ashcombe", screen);
            Assert.Contains("[Load]", screen);

            player.Run("click Delete");
            player.Run("click Yes");
            Assert.DoesNotContain("Ada Ashcombe", Play.Screen(player, output));
            // After the delete is confirmed, no save folders may remain. This is checked with the
            // container of the scene that is now loaded.
            Assert.Equal(0, UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterRepository>().SaveFolderCount());
        }

        [Fact]
        public void NewGameStartsTheTutorialVoyageInTheGame()
        {
            var output = new StringWriter();
            // NewGame goes past the title menu into play, so the menu buttons must be gone.
            string screen = Play.Screen(Play.NewGame(Play.NewDataPath(), output), output);

            Assert.DoesNotContain("[New Game]", screen);
            Assert.Contains("[ChartButton]", screen);
            Assert.Contains("Your first voyage begins.", screen);
            Assert.Contains("[Take the helm]", screen);
            var characters = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterService>();
            Assert.True(characters.CurrentCharacter.LegacyMode);
            // The tutorial character has exactly one "Current Locomotive" quality, and the
            // Perseverance must be equipped in it.
            Assert.Equal("Perseverance", characters.CurrentCharacter.QualitiesPossessedDictionary()
                .Single(x => x.Key.Name == "Current Locomotive").Value.EquippedPossession.Name);
        }

        [Fact]
        public void ContinueLoadsTheMostRecentSaveIntoTheGame()
        {
            string data = Play.NewDataPath();
            var output = new StringWriter();
            // The first new game writes a save. Continue then starts the program again and must
            // load that save.
            Play.NewGame(data, output);

            Commands player = Play.Continue(data, output);
            string screen = Play.Screen(player, output);

            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Init Game").IsValid());
            Assert.DoesNotContain("[New Game]", screen);
            Assert.Contains("[Take the helm]", screen);
            var characters = UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<ICharacterService>();
            // The loaded character sits in the first lineage folder, whose name starts with the
            // directory separator.
            Assert.Equal(Path.DirectorySeparatorChar + "Lineage-1", characters.CurrentCharacter.LineageFolderName);
            Assert.True(characters.CurrentCharacter.LegacyMode);
        }
    }
}
