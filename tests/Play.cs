using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Audio.Services;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Player;
using UnityEngine;
using Zenject;

namespace Skyless.Tests
{
    // The tests' one way into the game: the player program started on a fresh data folder, its screen, and the states
    // that several tests begin from (a new game, a captain at sea, a captain docked at New Winchester).
    internal static class Play
    {
        /// <summary>
        /// This is the port id that PastTheTutorial writes into the save, together with the
        /// location name "New Winchester".
        /// </summary>
        internal const string NewWinchester = "8576ef12-9e4d-4f30-8116-db5eb80f9543";

        // The exceptions that the engine logged (as Unity logs them, play going on) since the last Start.
        internal static readonly List<Exception> Errors = new List<Exception>();

        // The data folder of the last Start, so that a test can Continue the game it played.
        internal static string Data { get; private set; }

        internal static string NewDataPath()
        {
            // The "N" format gives 32 hex digits with no dashes, so each call names a new folder
            // under the temp path.
            return Path.Combine(Path.GetTempPath(), "skyless-tests-" + Guid.NewGuid().ToString("N"));
        }

        // The README's start command (player/Program.cs): the scenes registered, "Title Screen" loaded, 30 frames run. The game sets
        // SFXService.Instance once a program; the tests run many programs in one process, so the last one's is forgotten.
        internal static Commands Start(string data, StringWriter output)
        {
            EngineLoop.Reset();
            EngineLoop.DataPath = data;
            Data = data;
            // Errors is cleared here, so a count taken in a test covers only this program's run.
            Errors.Clear();
            EngineLoop.ExceptionHandler = e =>
            {
                // The exception is both recorded and logged, and play goes on.
                Errors.Add(e);
                Debug.LogException(e);
            };
            // The field is found by its name "instance"; renaming it makes GetField return null
            // and this line throw.
            typeof(SFXService).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Scenes.Register();
            EngineLoop.LoadFirstScene("Title Screen");
            var commands = new Commands(output);
            // 30 frames let the title screen appear before the first click.
            commands.Run("frames 30");
            return commands;
        }

        internal static string Screen(Commands commands, StringWriter output)
        {
            // The buffer is cleared first, so the returned text is this screen alone and not the
            // output of earlier commands.
            output.GetStringBuilder().Clear();
            commands.Run("screen");
            return output.ToString();
        }

        internal static void Run(Commands commands, params string[] lines)
        {
            foreach (string line in lines) commands.Run(line);
        }

        // New Game: the campaign chosen, the difficulty menu accepted; "Init Game" shows the tutorial's first storylet.
        internal static Commands NewGame(string data, StringWriter output, string campaign = "Legacy campaign")
        {
            Commands player = Start(data, output);
            Run(player, "click New Game", "frames 30", "click " + campaign, "frames 30", "click Accept", "frames 300");
            return player;
        }

        // The tutorial's voyage: from its start, the locomotive sails ahead to New Winchester and docks there by Interact.
        internal static void SailToNewWinchester(Commands player)
        {
            // Holding Vertical for 250 frames carries the locomotive to the port, and Interact
            // docks it there.
            Run(player, "hold Vertical 250", "frames 200", "press Interact", "frames 300");
        }

        // A new game's tutorial played to its end (the helm taken, the voyage to New Winchester, the stowaway met there),
        // which opens the captain's making.
        internal static Commands ToTheCaptainsMaking(StringWriter output, string campaign = "Legacy campaign")
        {
            Commands player = NewGame(NewDataPath(), output, campaign);
            Run(player, "click Take the helm", "frames 200", "click Onwards", "frames 200");
            SailToNewWinchester(player);
            Run(player, "click Let him stay", "frames 200", "click Onwards", "frames 200", "click Step ashore", "frames 200", "click Begin", "frames 300");
            return player;
        }

        // The captain's making, as the tutorial's end or a legacy opens it: origin, history, ambition and name chosen, then Start Game.
        internal static void MakeACaptain(Commands player, string origin, string history, string ambition, string name)
        {
            Run(player, "click " + origin, "frames 5", "click Continue", "frames 5", "click " + history, "frames 5", "click Continue", "frames 5",
                "click " + ambition, "frames 5", "click Continue", "frames 5", "type " + name, "click Continue", "frames 5", "click Start Game", "frames 300");
        }

        // Continue from the title screen (a save of this build: no version warning to answer).
        internal static Commands Continue(string data, StringWriter output)
        {
            Commands player = Start(data, output);
            Run(player, "click Continue", "frames 330");
            return player;
        }

        internal static T Resolve<T>()
        {
            // This needs a loaded scene with a SceneContext; the container is the one found on it.
            return UnityEngine.Object.FindObjectOfType<SceneContext>().Container.Resolve<T>();
        }

        // The captain's own level of a quality (0 if not possessed).
        internal static int Level(string quality)
        {
            // SingleOrDefault gives 0 when the quality is not possessed, and throws if two
            // possessed qualities share the name.
            return Resolve<ICharacterService>().CurrentCharacter.QualitiesPossessedDictionary().Where(x => x.Key.Name == quality).Select(x => x.Value.Level).SingleOrDefault();
        }

        internal static int Level(int id)
        {
            return Resolve<ICharacterService>().CurrentCharacter.QualitiesPossessedDictionary().Where(x => x.Key.Id == id).Select(x => x.Value.Level).SingleOrDefault();
        }

        // A new game's captain saved out of the tutorial (at New Winchester when docked, as the tutorial's end places it), continued.
        private static Commands PastTheTutorial(StringWriter output, bool docked, string campaign = "Legacy campaign")
        {
            string data = NewDataPath();
            NewGame(data, output, campaign);
            var characters = Resolve<ICharacterService>();
            if (docked)
            {
                characters.CurrentCharacter.GeneratedWorld.CurrentPortId = NewWinchester;
                characters.CurrentCharacter.GeneratedWorld.LocationName = "New Winchester";
            }
            // In Tutorial at 0 and no AtEvent mean the continued game opens past the tutorial,
            // with no storylet open.
            characters.CurrentCharacter.AcquireQualityAtExplicitLevel(Resolve<IWellKnownQualityProvider>().InTutorial(), 0);
            characters.CurrentCharacter.AtEvent = null;
            characters.Save(docked);
            // Continue starts the program again on the same folder, so the test sees the game as
            // loaded from this save.
            return Continue(data, output);
        }

        internal static Commands AtSea(StringWriter output, string campaign = "Legacy campaign")
        {
            return PastTheTutorial(output, false, campaign);
        }

        internal static Commands DockedAtNewWinchester(StringWriter output)
        {
            return PastTheTutorial(output, true);
        }
    }

    // A test class whose tests each play one game through the player: its output, its commands, and its screen.
    public abstract class PlayerTest
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test writes to its own output.
        /// </summary>
        protected readonly StringWriter _output = new StringWriter();
        protected Commands _player;

        protected void Run(params string[] lines)
        {
            Play.Run(_player, lines);
        }

        protected string Screen()
        {
            return Play.Screen(_player, _output);
        }
    }
}
