/*
 * Fallback values for player settings, held as compile-time constants that are copied into
 * callers, so changing one means rebuilding the code that uses it.
 */
using System.Runtime;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    public static class DefaultPreferences
    {
        public const string GameVersion = "0.0.0.0.0";
        /// <summary>
        /// FontSize 1 and UIScale 1 fall inside the limits below: 0.5 to 1.4 for fonts and 0.75 to
        /// 2 for UI scale.
        /// </summary>
        public const float FontSize       = 1;
        public const float UIScale        = 1;
        public const int  FullscreenMode = 1;
        public const int  Parallax       = 1;
        public const float MusicVol       = 0.5f;
        public const int  MusicLoop      = 0;
        public const float SFXVol         = 1;
        public const float MinUIScale    = 0.75f;
        public const float MaxUIScale    = 2;
        public const float MinFontScale  = 0.5f;
        public const float MaxFontScale  = 1.4f;
        public const int  ChartLegend    = 1;
        public const float EnviromentVol = 1;
        public const int  PanelBlur      = 1;
    }
}
