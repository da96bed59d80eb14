using System.IO;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Weapons;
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
            Commands player = Play.AtSea(new StringWriter());
            Transform locomotive = Play.Resolve<ILocomotiveService>().PlayerTransform;
            int heat = Play.Resolve<ICharacterService>().CurrentCharacter.Heat;

            player.Run("press Fire1");
            Projectile shell = Object.FindObjectOfType<Projectile>();
            Assert.NotNull(shell);
            float ahead = shell.transform.position.y - locomotive.position.y;
            player.Run("frames 5");
            Assert.True(shell.transform.position.y - locomotive.position.y > ahead + 50f);
            Assert.Equal(heat + Object.FindObjectOfType<PlayerController>().PrimaryWeapon.HeatIncrease, Play.Resolve<ICharacterService>().CurrentCharacter.Heat);
        }
    }
}
