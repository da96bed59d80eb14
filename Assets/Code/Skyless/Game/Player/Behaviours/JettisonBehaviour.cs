/*
 * Watches the current character's hold each physics step and opens the jettison panel, pausing the
 * game, when the occupied hold level exceeds the maximum hold level. FixedUpdate runs this check
 * only while no load, full-screen panel or character progression is active. When it opens the
 * panel while docked, it also starts JettisonCooldown. That coroutine sets _coroutineRunning,
 * which suppresses the FixedUpdate check, and repeats the check itself once the ship is undocked
 * and free to act.
 */
using System.Collections;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Player.Behaviours
{
	public class JettisonBehaviour : MonoBehaviour
	{
		[Inject] private IJettisonController _jettisonController;
		[Inject] private ICharacterService _characterService;
		[Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;
		[Inject] private IGameState _gameState;
		/// <summary>
		/// True while JettisonCooldown runs; FixedUpdate will not open the panel during that time.
		/// </summary>
		private bool _coroutineRunning;

		/// <summary>
		/// Upper bound in seconds, as counted by JettisonCooldown, on how long it keeps waiting for
		/// the ship to undock.
		/// </summary>
		private float _cooldownTime = 20f;

		void Start()
		{
			_coroutineRunning = false;
		}
		
		void FixedUpdate()
		{
			if (_gameState.LoadingGame || _gameState.FullScreenPanelOpen || _gameState.InCharacterProgression.Value)
				return;

			//Check every frame to see if we need to open the jettison panel
			if (!_gameState.TimeStopped
			    && _characterService.CurrentCharacter != null
			    && !_gameState.InJettisonModal.Value
			    && _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()) > _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold())
			    && !_coroutineRunning)
			{
				// Passes max hold first and occupied hold second; JettisonCooldown uses the same
				// order.
				_jettisonController.OpenJettison(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),
					_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
				// SetValueAndForceNotify notifies subscribers even when GamePaused is already
				// true.
				_gameState.GamePaused.SetValueAndForceNotify(true);
				
				if(_gameState.IsDocked.Value) //If I start in the middle of a free roam, it will immediately turn my docking screen on. So only do this check while undocked
					StartCoroutine(JettisonCooldown());
			}
		}

		IEnumerator JettisonCooldown()
		{
			_coroutineRunning = true;

			float counter = 0;
			// Each pass adds Time.fixedDeltaTime and then yields null, resuming on the next frame;
			// once the counter reaches 20 the loop ends and clears _coroutineRunning.
			while (_cooldownTime > counter)
			{
				counter += Time.fixedDeltaTime;

				// The first pass where the ship is undocked, time runs, a character exists and no
				// jettison modal is open ends the cooldown early, re-opening the panel only if the
				// hold is still over its maximum.
				if (!_gameState.IsDocked.Value
				    && !_gameState.TimeStopped
				    && _characterService.CurrentCharacter != null
				    && !_gameState.InJettisonModal.Value)
				{
					if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()) > _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()))
					{
						_jettisonController.OpenJettison(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold()),
							_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold()));
						_gameState.GamePaused.SetValueAndForceNotify(true);
					}

					_coroutineRunning = false;
					// StopAllCoroutines ends this coroutine at its next yield, so the flag is
					// cleared first; the loop does not resume after that.
					StopAllCoroutines();
				}

				yield return null;
			}

			_coroutineRunning = false;
		}
	}
}
