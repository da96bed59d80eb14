// Stand-in for UnityEngine.Application (a Windows player, the game's PC build, not the editor; paths under EngineLoop.DataPath; Quit recorded in EngineLoop.QuitRequested) and RuntimePlatform.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }

        public static bool isPlaying { get { return true; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }

        public static string version { get { return "1.0"; } }

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineLoop.DataPath);
                return EngineLoop.DataPath;
            }
        }

        /// <summary>
        /// Unity's Windows player gives the executable's _Data folder; this stub gives the
        /// program's base directory.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static void Quit() { EngineLoop.QuitRequested = true; }

        public static void ExternalEval(string script) { }
    }
}
