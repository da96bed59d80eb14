/*
 * Applies hull damage, an impact animation and camera shake when this object's 2D collider hits a
 * surface whose physics material is named soft, medium or hard. OnCollisionEnter2D filters the
 * collision, starts a cooldown and routes to one of three handlers by material name. Each handler
 * chooses damage and shake from the player's momentum, while non-player objects only get the
 * animation. The RecentlyDamaged flag, held by the cooldown coroutine, drops every collision until
 * the configured cooldown has passed in unstopped game time.
 */
using System.Collections;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Art.Animations.Triggers;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Player.Behaviours
{
	public class CollisionBehaviour : MonoBehaviour
	{
		public TriggerSoundAndAnimation Animation;
		[Inject] private ILocomotiveService _player;
		[Inject] private IGameState _gameState;
		[Inject] private ICharacterService _characterService;
		[Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;
		[Inject] private IConfiguration _config;
		[Inject] private PlayerCamera _camera;

		/// <summary>
		/// Checks the tag of the GameObject this component sits on, not of the thing it hit, so the
		/// same component deals damage on the player and only plays effects elsewhere.
		/// </summary>
		private bool IsPlayer => this.HasTag(Helpers.TagName.Player);

		private const string SOFT = "Soft Surface";
		private const string MEDIUM = "Medium Surface";
		private const string HARD = "Hard Surface";

		/// <summary>
		/// True for the length of the cooldown; while set, OnCollisionEnter2D ignores every
		/// collision, including ones that would cause no damage.
		/// </summary>
		private bool RecentlyDamaged;

		private void OnCollisionEnter2D(Collision2D collision)
		{
			// Colliders with no physics material cannot be classified by surface and are skipped
			// without starting the cooldown.
			if (collision.collider.sharedMaterial == null || RecentlyDamaged)
				return;

			var contactPoint = collision.contacts.FirstOrDefault();
			// The cooldown starts before the ramming and material checks, so a skipped ram or an
			// unrecognised material name still blocks collisions for the cooldown period.
			StartCoroutine(RecentlyCollided());

			if (contactPoint.collider.tag == "Agent")
			{
				var rammingController = contactPoint.collider.GetComponent<RammingController>();
				if (rammingController && rammingController.ramActive)
					return; //Skip, player was the one doing the ramming. It's already being handled elsewhere.
			}

			// Material names are compared exactly against the three constants; any other name
			// falls through all three checks with no effect.
			if (collision.collider.sharedMaterial.name == SOFT)
				SoftCollision(contactPoint.point);

			if (collision.collider.sharedMaterial.name == MEDIUM)
				MediumCollision(contactPoint.point);

			if (collision.collider.sharedMaterial.name == HARD)
				HardCollision(contactPoint.point);
		}

		private void PlayAnimation(Vector2 pos, bool hardImpact)
		{
			Animation.PlayAtLocation(pos);

			if (!IsPlayer)
				return; //Do not shake the screen if this collision involved anything other than the player.

			if (hardImpact)
				_camera.ShakeCamera(15f, .35f);
			else 
				return; // Don't Shake screen for anything less than a hard impact.
		}

		private void SoftCollision(Vector2 pointOfImpact)
		{
			if (!IsPlayer)
			{
				PlayAnimation(pointOfImpact, false);
				return;
			}

			switch (_player.PlayerMomentum)
			{
				//If Slow or Medium, shrug it off
				case PlayerMomentum.Fast:
					SomeDamage();
					PlayAnimation(pointOfImpact, false);
					break;
			}
		}

		private void MediumCollision(Vector2 pointOfImpact)
		{
			if (!IsPlayer)
			{
				PlayAnimation(pointOfImpact, false);
				return;
			}

			// Slow momentum has no case here and is ignored; only Fast momentum shakes the camera
			// on a medium surface.
			switch (_player.PlayerMomentum)
			{
				//Medium
				case PlayerMomentum.Medium:
					SomeDamage();
					PlayAnimation(pointOfImpact, false);
					break;
				//Fast
				case PlayerMomentum.Fast:
					LotsOfDamage();
					PlayAnimation(pointOfImpact, true);
					break;
			}
		}

		private void HardCollision(Vector2 pointOfImpact)
		{
			if (!IsPlayer)
			{
				PlayAnimation(pointOfImpact, true);
				return;
			}

			// Hard surfaces hurt at every momentum: Slow gives SomeDamage without shake, Medium
			// and Fast give LotsOfDamage with shake. Compared with the medium surface, each damage
			// level starts one momentum band lower.
			switch (_player.PlayerMomentum)
			{
				case PlayerMomentum.Slow:
					SomeDamage();
					PlayAnimation(pointOfImpact, false);
					break;
				case PlayerMomentum.Medium:
					LotsOfDamage();
					PlayAnimation(pointOfImpact, true);
					break;
				case PlayerMomentum.Fast:
					LotsOfDamage();
					PlayAnimation(pointOfImpact, true);
					break;
			}
		}

		private void SomeDamage()
		{
			//Should not add damage if player is dead.
			if (_characterService.CurrentCharacter == null)
				return;

			// Damage is the configured base times a modifier, applied as a negative Hull change; a
			// base of 10 with a modifier of 2 would pass -20 to AcquireQuality.
			var damageDealt = _config.BaseDamage * _config.SomeDamageModifier;
			_characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), -damageDealt);
		}

		private void LotsOfDamage()
		{
			//Should not add damage if player is dead.
			if (_characterService.CurrentCharacter == null)
				return;
			
			var damageDealt = _config.BaseDamage * _config.LotsDamageModifier;
			_characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), -damageDealt);
		}

		/// <summary>
		/// Time only accumulates while game time is not stopped, checked once per fixed-update
		/// wait, so stopping time stretches the cooldown instead of ending it.
		/// </summary>
		private IEnumerator RecentlyCollided()
		{
			RecentlyDamaged = true;
			float currentTime = 0.0f;

			while (currentTime < _config.CooldownBetweenDamage)
			{
				if (!_gameState.TimeStopped)
					currentTime += Time.deltaTime;
				yield return new WaitForFixedUpdate();
			}

			RecentlyDamaged = false;
		}
	}
}
