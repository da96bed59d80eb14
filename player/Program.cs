using System;
using System.IO;
using UnityEngine;

namespace Skyless.Player
{
    // The program's start: registers the scenes, loads "Title Screen" and runs the 30 frames that it takes to show its menu,
    // then runs the commands of a script file (the argument)
    // or of standard input until `quit`, their end, or the game's Application.Quit.
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
            Scenes.Register();
            EngineLoop.LoadFirstScene("Title Screen");
            EngineLoop.RunFrames(30);
            var commands = new Commands(Console.Out);
            string line;
            while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
            {
                if (!commands.Run(line)) break;
            }
            return 0;
        }
    }
}
