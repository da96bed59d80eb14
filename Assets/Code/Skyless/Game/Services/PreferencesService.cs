/*
 * Stores player settings in Unity PlayerPrefs and exposes display and quality settings read
 * straight from Screen and QualitySettings. Construction writes a default for every missing key,
 * so later getters find a value. Most properties read and write PlayerPrefs on every access, but
 * PanelBlur is read once at construction into _panelBlur and only written through on set.
 * VerifyGameVersion checks the stored version against a threshold and then overwrites it with the
 * running version.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
    using UnityEngine;

    public class PreferencesService : IPreferencesService
    {
        /// <summary>
        /// Cached copy of the PanelBlur pref, filled in EnsureDefaultValues right after its default
        /// is written.
        /// </summary>
        private int _panelBlur;
        public PreferencesService()
        {
            EnsureDefaultValues();
        }

        /// <summary>
        /// Each key is written only when absent, so existing player choices are kept. Defaults are
        /// 1/0 ints for on/off flags, 0.5 music volume, and full SFX and environment volume. The
        /// version default starts 0.0.0, so on a first run VerifyGameVersion reports a control
        /// reset.
        /// </summary>
        private void EnsureDefaultValues()
        {
            if (!PlayerPrefs.HasKey(Keys.GameVersion))
                PlayerPrefs.SetString(Keys.GameVersion, "0.0.0.0.0");

            if (!PlayerPrefs.HasKey(Keys.FontSize))
                PlayerPrefs.SetFloat(Keys.FontSize, 1f);

            if (!PlayerPrefs.HasKey(Keys.Parallax))
                PlayerPrefs.SetInt(Keys.Parallax, 1);

            if (!PlayerPrefs.HasKey(Keys.LargeFont))
                PlayerPrefs.SetInt(Keys.LargeFont, 0);

            if (!PlayerPrefs.HasKey(Keys.LowRezTex))
                PlayerPrefs.SetInt(Keys.LowRezTex, 0);

            if (!PlayerPrefs.HasKey(Keys.MusicVol))
                PlayerPrefs.SetFloat(Keys.MusicVol, 0.5f);

            if (!PlayerPrefs.HasKey(Keys.MusicLoop))
                PlayerPrefs.SetInt(Keys.MusicLoop, 0);

            if (!PlayerPrefs.HasKey(Keys.SFXVol))
                PlayerPrefs.SetFloat(Keys.SFXVol, 1f);

            if (!PlayerPrefs.HasKey(Keys.EnviromentVol))
                PlayerPrefs.SetFloat(Keys.EnviromentVol, 1f);

            if (!PlayerPrefs.HasKey(Keys.ChartLegend))
                PlayerPrefs.SetInt(Keys.ChartLegend, 1);

            if (!PlayerPrefs.HasKey(Keys.PanelBlur))
                PlayerPrefs.SetInt(Keys.PanelBlur, 1);

            _panelBlur = PlayerPrefs.GetInt(Keys.PanelBlur);

            // On the Linux player, fullscreen is switched off at every construction, whatever was
            // used before.
            if (Application.platform == RuntimePlatform.LinuxPlayer)
                Screen.fullScreen = false;

            if (!PlayerPrefs.HasKey(Keys.UseGamepad))
                PlayerPrefs.SetInt(Keys.UseGamepad, 0);

            if (!PlayerPrefs.HasKey(Keys.ControllerHardwareId))
                PlayerPrefs.SetString(Keys.ControllerHardwareId, string.Empty);


        }

        /// <summary>
        /// Reads the previous version before storing currentVersion, so a later call tests
        /// currentVersion instead of the old value.
        /// </summary>
        public bool VerifyGameVersion(string currentVersion)
        {
            bool requiresControlReset = RequiresControlReset(PlayerPrefs.GetString(Keys.GameVersion));
            PlayerPrefs.SetString(Keys.GameVersion, currentVersion);
            return requiresControlReset;
        }

        /// <summary>
        /// Needs at least three dot-separated parts, with patch ≤ 8, minor ≤ 1 and major ≤ 1 all
        /// holding. E.g. 1.0.8 gives true, 1.0.9 false, 2.0.0 false and the default 0.0.0.0.0 true;
        /// parts past the third are ignored.
        /// </summary>
        private bool RequiresControlReset(string gameVersion)
        {
            var split = gameVersion.Split('.');
            //Check if gameversion is less than 1.0.8/.9, the...
            if (split.Length >= 3 && int.Parse(split[2]) <= 8 && int.Parse(split[1]) <= 1 && int.Parse(split[0]) <= 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing; PlaytestService calls it after applying the volumes.
        /// </summary>
        public void SetupPreferences()
        {
        }

        /// <summary>
        /// Resets font size, parallax and the three volumes to the constructor defaults. Large
        /// font, low-res textures, music loop, chart legend, panel blur and gamepad settings keep
        /// their values.
        /// </summary>
        public void RestoreDefaults()
        {
            PlayerPrefs.SetFloat(Keys.FontSize, 1f);
            PlayerPrefs.SetInt(Keys.Parallax, 1);
            MusicVol = 0.5f;
            SFXVol = 1f;
            EnviromentVol = 1f;
        }


        public float FontSize { get => PlayerPrefs.GetFloat(Keys.FontSize); set => PlayerPrefs.SetFloat(Keys.FontSize, value); }
        public float MusicVol { get => PlayerPrefs.GetFloat(Keys.MusicVol); set => PlayerPrefs.SetFloat(Keys.MusicVol, value); }
        public int MusicLoop { get => PlayerPrefs.GetInt(Keys.MusicLoop); set => PlayerPrefs.SetInt(Keys.MusicLoop, value); }
        public float SFXVol { get => PlayerPrefs.GetFloat(Keys.SFXVol); set => PlayerPrefs.SetFloat(Keys.SFXVol, value); }
        public int ChartLegend { get => PlayerPrefs.GetInt(Keys.ChartLegend); set => PlayerPrefs.SetInt(Keys.ChartLegend, value); }
        public int UseGamepad { get => PlayerPrefs.GetInt(Keys.UseGamepad); set => PlayerPrefs.SetInt(Keys.UseGamepad, value); }
        public string ControllerHardwareId { get => PlayerPrefs.GetString(Keys.ControllerHardwareId); set => PlayerPrefs.SetString(Keys.ControllerHardwareId, value); }
        public float EnviromentVol { get => PlayerPrefs.GetFloat(Keys.EnviromentVol); set => PlayerPrefs.SetFloat(Keys.EnviromentVol, value); }
        public bool FullscreenMode { get => Screen.fullScreen; set { Debug.Log($"Fullscreen set to: {value}"); Screen.fullScreen = value; } }

        /// <summary>
        /// Flags are stored as ints; only 1 reads as true, and any other stored value reads as
        /// false.
        /// </summary>
        public bool ParallaxEnabled { get => PlayerPrefs.GetInt(Keys.Parallax) == 1; set => PlayerPrefs.SetInt(Keys.Parallax, value ? 1 : 0); }
        public bool LargeFontEnabled { get => PlayerPrefs.GetInt(Keys.LargeFont) == 1; set => PlayerPrefs.SetInt(Keys.LargeFont, value ? 1 : 0); }
        public bool LowRezTexEnabled { get => PlayerPrefs.GetInt(Keys.LowRezTex) == 1; set => PlayerPrefs.SetInt(Keys.LowRezTex, value ? 1 : 0); }

        /// <summary>
        /// Compares with the current window size in Screen.width and Screen.height, not with any
        /// stored pref, and returns true only when both match.
        /// </summary>
        public bool MatchStoredResoltuion(int width, int height)
        {
            if (width == Screen.width && height == Screen.height)
                return true;

            return false;
        }

        public string[] QualitySettingNames => QualitySettings.names;

        public int QualitySetting
        {
            get => QualitySettings.GetQualityLevel();
            set => QualitySettings.SetQualityLevel(value);
        }

        /// <summary>
        /// The setter updates the cache and the pref together. The getter never rereads
        /// PlayerPrefs, so a change made elsewhere to the pref shows only after a new instance is
        /// constructed.
        /// </summary>
        public int PanelBlur { get => _panelBlur; 
            set 
            { _panelBlur = value;
                PlayerPrefs.SetInt(Keys.PanelBlur, value);
            } 
        }

        public Resolution[] AvailableResolutions => Screen.resolutions;

        /// <summary>
        /// The setter keeps the current fullscreen state through FullscreenMode and uses only the
        /// width and height of value.
        /// </summary>
        public Resolution CurrentResolution 
        { 
            get => Screen.currentResolution; 
            set => Screen.SetResolution(value.width, value.height, FullscreenMode); 
        }

        /// <summary>
        /// PlayerPrefs key strings. Changing one leaves the value under the old key unread, and a
        /// fresh default is written under the new key on the next construction.
        /// </summary>
        private static class Keys
        {
            public const string GameVersion = "Version";
            public const string FontSize = "FontSize";
            public const string MusicVol = "MusicVol";
            public const string MusicLoop = "MusicLoop";
            public const string SFXVol = "SFXVol";
            public const string EnviromentVol = "EnviromentVol";
            public const string FullscreenMode = "Fullscreen";
            public const string Parallax = "Parallax";
            public const string ChartLegend = "ChartLegend";
            public const string UseGamepad = "UseGamepad";
            public const string ControllerHardwareId = "ControllerHardwareId";
            

            public const string LargeFont = "LargeFont";
            public const string LowRezTex = "LowRezTex";

            public const string PanelBlur = "PanelBlur";
        }
    }
}
