/*
 * Plays the game at sea from a prepared start. The tests steer by setting the locomotive's
 * rotation directly and sending input commands, then read hull, heat, level and sovereigns through
 * Play and the screen dump. One test fires a single shot; the other two sail toward the corsair's
 * zone, where one fights it down and loots it, and the other lets it wreck the captain.
 */
using System.IO;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Player;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    [Collection("Engine")]
    public class CombatTests
    {
        [Fact]
        public void TheDeckGunFiresAShellAheadAndHeatRises()
        {
            // Output goes to a writer that is never read; this test inspects only objects and the
            // character.
            Commands player = Play.AtSea(new StringWriter());
            Transform locomotive = Play.Resolve<ILocomotiveService>().PlayerTransform;
            int heat = Play.Resolve<ICharacterService>().CurrentCharacter.Heat;

            player.Run("press Fire1");
            Projectile shell = Object.FindObjectOfType<Projectile>();
            Assert.NotNull(shell);
            // The gap and the later check are both measured along world y, so the bow is taken to
            // face up the y axis at the start.
            float ahead = shell.transform.position.y - locomotive.position.y;
            player.Run("frames 5");
            Assert.True(shell.transform.position.y - locomotive.position.y > ahead + 50f);
            // A single shot raises Heat by exactly the primary weapon's HeatIncrease.
            Assert.Equal(heat + Object.FindObjectOfType<PlayerController>().PrimaryWeapon.HeatIncrease, Play.Resolve<ICharacterService>().CurrentCharacter.Heat);
        }

        // The bow pointed at a point (turning is the sailing job's).
        private static void Point(Transform locomotive, Vector2 at)
        {
            // The rotation is the bearing's angle less 90 degrees, so the local up axis, used as
            // the bow, points at the target; a point due east, at 0 degrees, gives -90.
            Vector2 bearing = at - (Vector2)locomotive.position;
            locomotive.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(bearing.y, bearing.x) * Mathf.Rad2Deg - 90f);
            // Clearing the angular velocity stops any spin left from earlier frames from turning
            // the bow off the set bearing.
            locomotive.GetComponent<Rigidbody2D>().angularVelocity = 0f;
        }

        // The Reach's zone east of New Winchester keeps a corsair, which closes in on a locomotive that sails into its sight and
        // shells it; the deck gun, aimed at it, shoots it down for a level's experience, and its wreckage, looted, gives its find.
        [Fact]
        public void AnEnemyFromTheZoneShellsTheLocomotiveAndShotDownLeavesLoot()
        {
            var output = new StringWriter();
            Commands player = Play.AtSea(output);
            Transform locomotive = Play.Resolve<ILocomotiveService>().PlayerTransform;
            int hull = Play.Level("Hull");
            // 600 idle frames with no loss of hull show that nothing hits the locomotive where it
            // starts.
            player.Run("frames 600");
            Assert.Equal(hull, Play.Level("Hull"));

            Point(locomotive, new Vector2(4500f, -2000f));
            player.Run("hold Vertical 1500");
            // Plays on in steps of 100 frames until the hull drops, or until 3000 frames have
            // passed.
            for (int frames = 0; frames < 3000 && Play.Level("Hull") == hull; frames += 100) player.Run("frames 100");
            AgentController enemy = Object.FindObjectOfType<AgentController>();
            // The enemy's home point must lie inside the scene's first node zone.
            Assert.True(Object.FindObjectOfType<SceneBehaviour>().NodeZones[0].Collider2D.OverlapPoint(enemy.homePoint));
            Assert.True(Vector2.Distance(enemy.transform.position, locomotive.position) < 800f);
            Assert.True(Play.Level("Hull") < hull);
            Assert.Contains("<HullPercent: 0.", Play.Screen(player, output));

            // Fires at most 12 shots and re-aims before each one. The loop stops once the enemy is
            // dying or destroyed; Unity's overloaded equality makes a destroyed object compare
            // equal to null.
            for (int shots = 0; shots < 12 && enemy != null && !enemy.Dying; shots++)
            {
                Point(locomotive, enemy.transform.position);
                Play.Run(player, "press Fire1", "frames 30");
            }
            player.Run("frames 90");
            Assert.Null(Object.FindObjectOfType<AgentController>());
            // Shooting the corsair down is expected to take the captain to level 2.
            Assert.Equal(2, Play.Level("Level"));
            Assert.Contains("<LevelXpPercent: 0.09>", Play.Screen(player, output)); // 14 of the 150 experience from level 2 to 3

            int sovereigns = Play.Level("Sovereigns");
            // Sails on for 150 frames toward the wreckage, then interacts with it.
            Play.Run(player, "hold Vertical 150", "frames 60", "press Interact", "frames 30");
            string loot = Play.Screen(player, output);
            Assert.Contains("What is left of the corsair", loot);
            // The wreck opens as a storylet, not as a loot list, and Salvage the hold pays 30
            // Sovereigns.
            Assert.DoesNotContain("Loot [", loot);
            Play.Run(player, "click Salvage the hold", "frames 30");
            Assert.Equal(sovereigns + 30, Play.Level("Sovereigns"));
            Assert.Empty(Play.Errors);
        }

        // Sailing into the corsair's sight and left to fight on, the captain is shelled to a wreck by the zone's enemy, and the death screen offers its choices.
        [Fact]
        public void ShelledToAWreckTheCaptainDiesAndTheDeathScreenOffersItsChoices()
        {
            var output = new StringWriter();
            Commands player = Play.AtSea(output, "Merciful campaign");
            Point(Play.Resolve<ILocomotiveService>().PlayerTransform, new Vector2(4500f, -2000f));

            // With no shot fired, 6000 frames under fire are expected to bring the hull to 0.
            Play.Run(player, "hold Vertical 1500", "frames 6000");
            Assert.Equal(0, Play.Level("Hull"));
            Assert.Contains("Your locomotive is broken beyond saving.", Play.Screen(player, output));
            Assert.Empty(Play.Errors);

            Play.Run(player, "click The end", "frames 200", "click End game", "frames 300");
            string death = Play.Screen(player, output);
            Assert.Contains("[Resume from last autosave]", death);
            Assert.Contains("[Pass on a legacy to a new captain]", death);
            Assert.Contains("[Quit to Title Screen]", death);
        }
    }
}
