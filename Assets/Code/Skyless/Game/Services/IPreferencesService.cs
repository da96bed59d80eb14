/*
 * Player preferences: audio volumes and loop, font size, parallax, texture, blur, gamepad use,
 * controller id, quality level and display resolution. SetupPreferences and RestoreDefaults cover
 * start-up and reset. MatchStoredResoltuion compares a width and height with the stored
 * resolution, and VerifyGameVersion checks a version string.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IPreferencesService
    {
        float FontSize { get; set; }
        float MusicVol { get; set; }
        int MusicLoop { get; set; }
        float SFXVol { get; set; }
        float EnviromentVol { get; set; }
        bool ParallaxEnabled { get; set; }
        bool LargeFontEnabled { get; set; }
        bool LowRezTexEnabled { get; set; }
        int ChartLegend { get; set; }
        int UseGamepad { get; set; }
        string ControllerHardwareId { get; set; }
        /// <summary>
        /// Get-only, while QualitySetting below is a settable int.
        /// </summary>
        string[] QualitySettingNames { get; }
        int QualitySetting { get; set; }
        int PanelBlur { get; set; }
        Resolution[] AvailableResolutions { get; }
        /// <summary>
        /// CurrentResolution is settable but AvailableResolutions is get-only, so callers pick from
        /// the list rather than changing it.
        /// </summary>
        Resolution CurrentResolution { get; set; }
        bool FullscreenMode { get; set; }

        void SetupPreferences();
        bool MatchStoredResoltuion(int width, int height);
        void RestoreDefaults();
        bool VerifyGameVersion(string currentVersion);
    }
}
