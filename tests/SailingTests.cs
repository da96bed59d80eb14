/*
 * Drives the locomotive at sea with held axes and key presses, then checks its transform, fuel,
 * supplies, date, world segments, storylets and chart state. Most tests start from Play.AtSea, a
 * character saved past the tutorial and continued undocked. The horror-zone test starts docked and
 * cancels out of the port first. Movement is checked against bounds (distances, angle ranges, dot
 * products) rather than exact positions. Several tests end by asserting that Play.Errors is empty,
 * to catch exceptions logged while play went on.
 */
using System.IO;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Skyless.Tests
{
    [Collection("Engine")]
    public class SailingTests
    {
        [Fact]
        public void TheLocomotiveSailsUnderThrustTurnsBySteerableDegreesSailsWhereItPointsAndTogglesItsLights()
        {
            Commands player = Play.AtSea(new StringWriter());
            // The Reach Centre scene being loaded shows that the continued save opened at sea in
            // that scene.
            Assert.True(SceneManager.GetSceneByName("The Reach Centre").isLoaded);
            Transform locomotive = Play.Resolve<ILocomotiveService>().PlayerTransform;
            Vector3 start = locomotive.position;

            player.Run("hold Vertical 120");
            // Held thrust for 120 frames must move the locomotive more than 100 units up in world
            // y and burn some fuel; with the input released, 120 frames let it come to rest, and
            // after them 60 more frames may move it less than 5 units.
            Assert.True(locomotive.position.y - start.y > 100f);
            Assert.True(Play.Resolve<ICharacterService>().CurrentCharacter.PercentageThroughFuel < 1f);
            player.Run("frames 120");
            Vector3 stopped = locomotive.position;
            player.Run("frames 60");
            Assert.True(Vector3.Distance(stopped, locomotive.position) < 5f);

            float heading = locomotive.eulerAngles.z;
            player.Run("axis Horizontal 1 10");
            player.Run("frames 120");
            // Horizontal at 1 for 10 frames turns the locomotive clockwise: DeltaAngle from the
            // old heading to the new z rotation must fall between -30 and -2 degrees.
            Assert.InRange(Mathf.DeltaAngle(heading, locomotive.eulerAngles.z), -30f, -2f);
            start = locomotive.position;
            player.Run("hold Vertical 120");
            // A dot product above 0.95 between the normalised displacement and transform.up means
            // travel within about 18 degrees of where the nose points.
            Assert.True(Vector3.Dot((locomotive.position - start).normalized, locomotive.up) > 0.95f);

            // The lights are on in the continued save, and LightToggle turns them off.
            Assert.True(Object.FindObjectOfType<PlayerController>().LightsOn);
            player.Run("press LightToggle");
            Assert.False(Object.FindObjectOfType<PlayerController>().LightsOn);
        }

        [Fact]
        public void UnderCruiseFuelAndSuppliesFallAndTheDateAdvancesWithTheFrames()
        {
            var output = new StringWriter();
            Commands player = Play.AtSea(output);
            Assert.Contains("14th Mar 1905", Play.Screen(player, output));
            int supplies = Play.Level("Supplies");
            float fuel = Play.Resolve<ICharacterService>().CurrentCharacter.PercentageThroughFuel;
            Vector3 start = Play.Resolve<ILocomotiveService>().PlayerTransform.position;

            // Cruise keeps the locomotive moving with no held input; 3700 frames must carry it
            // over 1000 units and across exactly one day, so Supplies falls by one, Date reaches 1
            // and the shown date moves from the 14th to the 15th.
            player.Run("press Cruise");
            player.Run("frames 3700");

            Assert.True(Play.Resolve<ILocomotiveService>().PlayerTransform.position.y - start.y > 1000f);
            Assert.True(Play.Resolve<ICharacterService>().CurrentCharacter.PercentageThroughFuel < fuel);
            Assert.Equal(supplies - 1, Play.Level("Supplies"));
            Assert.Equal(1, Play.Level("Date"));
            Assert.Contains("15th Mar 1905", Play.Screen(player, output));
        }

        [Fact]
        public void SailingOutOfTheCentreShowsAnInnerRingSceneByNameAndHidesTheFarOnes()
        {
            var output = new StringWriter();
            Commands player = Play.AtSea(output);
            GeneratedWorld world = Play.Resolve<ICharacterService>().CurrentCharacter.GeneratedWorld;
            player.Run("axis Horizontal 1 150");
            player.Run("frames 120");
            // After turning for 150 frames, it sails in 60-frame bursts until the ring leaves 0;
            // the cap of 60 bursts stops a wrong heading from looping forever.
            for (int i = 0; i < 60 && world.CurrentSegmentPosition.Ring == 0; i++) player.Run("hold Vertical 60");

            Assert.Equal(1, world.CurrentSegmentPosition.Ring);
            // The current segment's scene object must be active while segment [1][0] of the region
            // is inactive, and the location label must start with the Inner Reach's name.
            Assert.True(world.GetCurrentSegment().SkylessScene.ScriptInstance.gameObject.activeSelf);
            Assert.False(world.GetCurrentRegion().Segments[1][0].SkylessScene.ScriptInstance.gameObject.activeSelf);
            Assert.Contains("The Inner Reach: ", Play.Screen(player, output));
            Assert.Empty(Play.Errors);
        }

        // Over the Reach's centre, where the ring scenes' graphs (which hold no nodes) are laid out too, the voyage logs no exception.
        [Fact]
        public void SailingOverTheRegionsCentreLogsNoException()
        {
            Commands player = Play.AtSea(new StringWriter());
            // The 1400 held frames must carry the locomotive past y 200, so the empty Errors list
            // covers a voyage that actually crossed the centre.
            player.Run("hold Vertical 1400");
            Assert.True(Play.Resolve<ILocomotiveService>().PlayerTransform.position.y > 200f);
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void PastTheReachsEdgeTheLeavingStoryletOpensAndTurnsTheLocomotiveHome()
        {
            var output = new StringWriter();
            Commands player = Play.AtSea(output);
            Transform locomotive = Play.Resolve<ILocomotiveService>().PlayerTransform;
            // The locomotive is placed directly at y 15500 instead of sailing there; once it is
            // past the edge, either of the two leaving texts may show first.
            locomotive.position = new Vector3(0f, 15500f, 0f);
            player.Run("hold Vertical 400");
            Assert.Matches("The sky thins|Here the charts end", Play.Screen(player, output));
            // The Turn for home choice may appear late, so up to 20 more 60-frame bursts are tried
            // before it is clicked.
            for (int i = 0; i < 20 && !Play.Screen(player, output).Contains("[Turn for home]"); i++) player.Run("hold Vertical 60");

            Play.Run(player, "click Turn for home", "frames 200", "click Return home", "frames 120");
            // After returning home, the locomotive's distance from the origin must lie between
            // 14000 and 15000, below the 15500 it was placed at.
            Assert.InRange(locomotive.position.magnitude, 14000f, 15000f);
            Assert.Empty(Play.Errors);
        }

        // West of New Winchester lies a Horror zone: terror rises there faster than outside it, and the terror tip shows.
        [Fact]
        public void InTheHorrorZoneWestOfNewWinchesterTerrorRisesFasterAndItsTipShows()
        {
            var output = new StringWriter();
            Commands player = Play.DockedAtNewWinchester(output);
            // UICancel leaves the port, and the first 900 frames measure the terror gained outside
            // the zone as a baseline.
            Play.Run(player, "press UICancel", "hold Vertical 120");
            int start = Play.Level("Terror");
            player.Run("frames 900");
            int outside = Play.Level("Terror") - start;

            // Horizontal at -1 turns the locomotive the other way before 700 held frames take it
            // west into the zone; there, 900 frames must raise terror by more than the baseline.
            Play.Run(player, "axis Horizontal -1 100", "hold Vertical 700");
            start = Play.Level("Terror");
            player.Run("frames 900");
            Assert.True(Play.Level("Terror") - start > outside);
            Assert.Contains("The dark out here tells on your crew", Play.Screen(player, output));
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void TheChartOpensOnTheRegionsPausingTheVoyageAndCloses()
        {
            var output = new StringWriter();
            Commands player = Play.AtSea(output);
            // Opening the chart sets InChart and pauses the game; the Chart key then closes it and
            // unpauses, and region names such as Albion leave the screen.
            player.Run("click ChartButton");
            player.Run("frames 30");
            string chart = Play.Screen(player, output);
            Assert.Contains("Albion", chart);
            Assert.Contains("The Blue Kingdom", chart);
            Assert.True(Play.Resolve<IGameState>().InChart);
            Assert.True(Play.Resolve<IGameState>().GamePaused.Value);

            player.Run("press Chart");
            player.Run("frames 30");
            Assert.False(Play.Resolve<IGameState>().InChart);
            Assert.False(Play.Resolve<IGameState>().GamePaused.Value);
            Assert.DoesNotContain("Albion", Play.Screen(player, output));
        }
    }
}
