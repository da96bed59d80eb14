using System;
using System.IO;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Xunit;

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
    }
}
