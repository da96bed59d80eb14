/*
 * Plays the game from a loaded save through text commands (press, hold, axis, click, frames) and
 * reads the results back through Play's quality levels, screen text, services and scene state.
 * Play.AtSea or Play.DockedAtNewWinchester sets up a session and returns the Commands that drive
 * input, and each "frames n" advances the engine so earlier input takes effect before anything is
 * asserted. Some tests resolve services from Play to equip a scout or move the locomotive directly
 * instead of playing up to that point. Play.Errors is asserted empty after the longer runs.
 */
using System.IO;
using System.Linq;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Skyless.Tests
{
    // Exploring the Reach through the player: the equipped scout, a label and a discovery on the locomotive's way.
    [Collection("Engine")]
    public class ExploringTests
    {
        [Fact]
        public void TheScoutFindsLandmarksALabelGivesExplorationXpAndADiscoveryOpensItsStorylet()
        {
            var output = new StringWriter();
            Commands player = Play.AtSea(output);
            // The captain's Scout Drone slotted, as the equipment service slots a force-equipped thing.
            var character = Play.Resolve<ICharacterService>().CurrentCharacter;
            ((EquipmentService)Play.Resolve<IEquipmentService>()).ForceTryEquip(character.Slots.First(s => s.Category == Category.Scout), Play.Resolve<IEquipmentLibrary>().GetByQualityId(3103));
            // Both levels are read before scouting so the test can check changes as differences
            // rather than as absolute values.
            int supplies = Play.Level("Supplies");
            int exploration = Play.Level("Exploration Experience");

            player.Run("press Scout");
            // After 330 frames the scan is done: it has cost exactly one Supplies and its result
            // appears on screen.
            player.Run("frames 330");
            Assert.Equal(supplies - 1, Play.Level("Supplies"));
            Assert.Contains("Something Found", Play.Screen(player, output));

            // Holding Vertical for 75 frames sails forward to the label, which credits exactly 50
            // Exploration Experience.
            player.Run("hold Vertical 75");
            player.Run("frames 60");
            Assert.Equal(exploration + 50, Play.Level("Exploration Experience"));
            Assert.Contains("50 Experience Gained", Play.Screen(player, output));

            player.Run("press Interact");
            player.Run("frames 30");
            Assert.Contains("Something glints among the clouds.", Play.Screen(player, output));
            player.Run("click Investigate");
            player.Run("frames 30");
            Assert.Contains("You now have 1 x A Moth-Eaten Map", Play.Screen(player, output));
            Assert.Equal(1, Play.Level("A Moth-Eaten Map"));
            // Investigating grants the map and leaves the Discovery quality at 0.
            Assert.Equal(0, Play.Level("Discovery"));
        }

        [Fact]
        public void TheChartShowsTheLandmarkTheScoutFound()
        {
            var output = new StringWriter();
            Commands player = Play.AtSea(output);
            var character = Play.Resolve<ICharacterService>().CurrentCharacter;
            ((EquipmentService)Play.Resolve<IEquipmentService>()).ForceTryEquip(character.Slots.First(s => s.Category == Category.Scout), Play.Resolve<IEquipmentLibrary>().GetByQualityId(3103));
            player.Run("press Scout");
            player.Run("frames 330");

            player.Run("click ChartButton");
            player.Run("frames 30");
            // Single throws unless the chart holds exactly one landmark object, the one the scout
            // found.
            ChartLandmarkObject found = Object.FindObjectsOfType<ChartLandmarkObject>().Single();
            Assert.Equal("A Glinting Wreck", found.name);
            Assert.Equal("Mystery", found.LandmarkRenderer.sprite.name);
            Assert.Empty(Play.Errors);
        }

        [Fact]
        public void TheReachGateWarpsTheLocomotiveIntoAlbion()
        {
            var output = new StringWriter();
            Commands player = Play.AtSea(output);
            Transform locomotive = Play.Resolve<ILocomotiveService>().PlayerTransform;
            // Placing the locomotive at x 3000 puts it where Interact offers the passage, so the
            // test does not have to sail there.
            locomotive.position = new Vector3(3000f, 0f, 0f);
            Play.Run(player, "frames 30", "press Interact", "frames 60");
            Assert.Contains("[Pass through to Albion]", Play.Screen(player, output));

            // The 400 frames give the warp time to finish before Onwards is clicked.
            Play.Run(player, "click Pass through to Albion", "frames 400", "click Onwards", "frames 60");
            var world = Play.Resolve<ICharacterService>().CurrentCharacter.GeneratedWorld;
            Assert.Equal("Albion", Play.Resolve<IWorldDataRepository>().GetRegion(world.GetCurrentRegion()).Name);
            Assert.True(SceneManager.GetSceneByName("Albion Centre").isLoaded);
            Assert.False(SceneManager.GetSceneByName("The Reach Centre").isLoaded);
            // After the warp the locomotive must sit within 100 units of (0, 37000, 0).
            Assert.True(Vector3.Distance(new Vector3(0f, 37000f, 0f), locomotive.position) < 100f);
            Assert.Empty(Play.Errors);
        }

        // Sailed to The Reach Gate, through to Albion and back, the locomotive rests by the gate, then sails home. The corsair that
        // respawns meanwhile on the rim of the centre's graph, where 7 to 12 of its 317 nodes lie within its home limit, scores every
        // node for its patrol: 200 random draws (a passion without node weighting) had missed them all here, and it sailed off.
        [Fact]
        public void AfterTheGateRoundTripTheCorsairKeepsToItsWaters()
        {
            Commands player = Play.DockedAtNewWinchester(new StringWriter());
            // The sequence leaves dock, crosses to Albion and back, waits 2760 frames by the gate,
            // then sails home with a turn and a long hold of Vertical.
            Play.Run(player, "press UICancel", "hold Vertical 120", "axis Horizontal 1 80", "hold Vertical 2000", "frames 120", "press Interact", "frames 60",
                "click Pass through to Albion", "frames 400", "click Onwards", "frames 60", "press Interact", "frames 60", "click Pass through to The Reach",
                "frames 400", "click Onwards", "frames 2760", "axis Horizontal -1 130", "hold Vertical 2050");
            AgentController corsair = Object.FindObjectOfType<AgentController>();
            // Vector2.Distance drops the z component, so the 1100 limit is measured in the plane
            // from the corsair's homePoint.
            Assert.True(Vector2.Distance(corsair.transform.position, corsair.homePoint) <= 1100f);
            Assert.Empty(Play.Errors);
        }
    }
}
