/*
 * Drives a character's survival stats: supplies, fuel, heat, terror and an in-game date quality,
 * all adjusted through the current character from the character service. Initialise must run
 * before anything else, because it supplies the character and equipment services and subscribes
 * the timers and character events. Tick-driven work (date, supplies, heat cooling) runs through
 * those subscriptions, while fuel, overheat timing and terror take a frame delta from outside.
 * Every update is skipped while time is stopped or a game is loading, and docking pauses date,
 * supply drain and terror.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public class CharacterUpdateHandler : ICharacterUpdateHandler

	{
		public const float FCDivideValue = 10f;
		private readonly ICharacterObservable _characterObservable;
		/// <summary>
		/// Assigned in Initialise, not the constructor, so every method that reads the current
		/// character needs Initialise to have run first.
		/// </summary>
		private ICharacterService _characterService;
		private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
		private readonly ITime _time;
		private readonly IGameState _gameState;
		private readonly IConfiguration _config;
		private IEquipmentService _equipmentService;

		private bool HeatThresholdHit = false;

		float ICharacterUpdateHandler.HaloSuppliesMultiplier => _haloSuppliesModifier;

		private List<IDisposable> _disposables;

		private int _terrorState = 0;
		/// <summary>
		/// Fractional terror carried between calls, so that small per-frame amounts add up to whole
		/// points.
		/// </summary>
		private float TerrorBank = 0.0f;
		private float OverheatTimer = 0.0f;
		/// <summary>
		/// Only changes when the supply fraction reaches zero, and is compared with the previous
		/// tick's value to spot recovery from hunger.
		/// </summary>
		private bool _outOfSupplies = false;
		private bool _lastOutOfSupplies = false;
		/// <summary>
		/// Fractional heat loss carried between OverheatStateUpdate calls, cleared on each entry
		/// into Recover.
		/// </summary>
		private float _recoverBank = 0.0f;
		
		private float _haloSuppliesModifier = 1;

		public CharacterUpdateHandler(ICharacterObservable characterObservable, IWellKnownQualityProvider wellKnownQualityProvider, ITime time, IGameState gameState, IConfiguration config)
		{
			_characterObservable = characterObservable;
			_wellKnownQualityProvider = wellKnownQualityProvider;
			_time = time;
			_gameState = gameState;
			_config = config;
		}

		public void Initialise(ICharacterService characterService, IEquipmentService equipmentService)
		{
			_disposables = new List<IDisposable>();
			_equipmentService = equipmentService;
			_characterService = characterService;
			// Buffer(60) emits once per 60 ticks, so the date advances once every 60 ticks, while
			// Buffer(1) drains supplies on every tick.
			_disposables.Add(_time.WhenTicks.Buffer(60).Subscribe(x => { TimeIncrement(); }));
			_disposables.Add(_time.WhenTicks.Buffer(1).Subscribe( x => {SupplyReduce();}));
			// Heat cools on a wall-clock window of 1000/HeatDissipation milliseconds, e.g. a
			// HeatDissipation of 4 gives one cooling step every 250 ms.
			_disposables.Add(_time.WhenTicks.Buffer(new TimeSpan(0,0,0,0,(int)(1000.0f/_config.HeatDissipation))).Subscribe( x => {HeatDecrease();}));
			_disposables.Add(_characterObservable.WhenQualityLevelChange.Subscribe(QualityLevelChange));
			_disposables.Add(_characterObservable.WhenEquipmentChange.Subscribe(EquipmentChange));
			_disposables.Add(_characterObservable.WhenStatusChange.Where(x => x == CharacterStatus.GameEnded).Subscribe(x => PlayerHasDied()));
			_disposables.Add(_characterObservable.WhenStatusChange.Where(x => x == CharacterStatus.Retired).Subscribe(x => PlayerHasWon()));
			_disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y => ReturningToTitle()));
		}

		private void ReturningToTitle()
		{
			// Disposes every subscription made in Initialise, so nothing updates again until
			// Initialise is called anew.
			_disposables.ForEach(x => x.Dispose());
			_disposables = new List<IDisposable>();
		}

		public void EquipmentChange(Data.Slot slot)
		{
			if (_characterService.CurrentCharacter == null) return;
			_characterService.CurrentCharacter.UpdateEquipList();
		}

		public void QualityLevelChange(global::Priderel.Core.QAssoc.CharacterQPossession characterQPossession)
		{
			if (_characterService.CurrentCharacter == null) return;
			// Fuel efficiency is recomputed from the effective Weight level on every quality
			// change, not only when Weight changes.
			_characterService.CurrentCharacter.FuelEfficiency = CalculateFuelEfficiency(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Weight()));
		}


		/// <summary>
		/// Returns 250 divided by weight, e.g. weight 50 gives 5; zero or negative weight is
		/// returned unchanged, so weight 0 yields 0.
		/// </summary>
		public float CalculateFuelEfficiency(int weight)
		{
			var fuelEfficiency = (float)weight;
			if(fuelEfficiency > 0)
				fuelEfficiency = 250f / fuelEfficiency;
			return fuelEfficiency;
		}

		public bool IsPlayerOverheated()
		{
			return _characterService.CurrentCharacter.OverheatState == OverheatState.Overheat;
		}

		public bool IsPlayerRecovering()
		{
			return _characterService.CurrentCharacter.OverheatState == OverheatState.Recover;
		}

		public void PlayerHasDied()
		{
			Console.WriteLine("GAME OVER");
		}

		public void PlayerHasWon()
		{
			Console.WriteLine("YOU WON");
		}

		public void TimeIncrement()
		{
			if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame || _gameState.IsDocked.Value) return;
			_characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Date(), 1);
		}

		public void SupplyReduce()
		{
			// The quality levels are read before any unit is consumed, so the branches below test
			// the counts as they were at the start of the tick.
			if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame) return;
			var supplies = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Supplies());
			var petrichor = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Petrichor());

			if(!_gameState.IsDocked.Value) {
				// Per-tick drain is a base rate plus a rate per crew member, scaled by the halo
				// modifier and divided by the survival-difficulty factor; when docked nothing is
				// drained.
				var decrement = (_config.BaseSupplyConsumption + _config.CrewSupplyConsumption * _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew())) * _haloSuppliesModifier;
				decrement /= _config.SurvivalTimerMod(_characterService.CurrentCharacter.SurvivalDiff);

				_characterService.CurrentCharacter.PercentageThroughSupply -= decrement;
				_characterService.CurrentCharacter.PercentageThroughSupply = Mathf.Min(_characterService.CurrentCharacter.PercentageThroughSupply, 1.0f);
			}

			if(_characterService.CurrentCharacter.PercentageThroughSupply <= 0)
			{
				if(supplies >= 1) {
					_characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Supplies(), -1);
					_characterService.CurrentCharacter.PercentageThroughSupply = 1.0f;
					// Having just spent the last unit (count was 1) marks the ship as out of
					// supplies even though the fraction is refilled.
					_outOfSupplies = supplies <= 1;
				} else if(petrichor >= 1) {
					_characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Petrichor(), -1);
					// Petrichor is only used when supplies are gone; each unit eaten also adds one
					// DiningWithTheDead.
					_characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.DiningWithTheDead(), 1);
					_characterService.CurrentCharacter.PercentageThroughSupply = 1.0f;
					_outOfSupplies = petrichor <= 1;
				} else {
					_outOfSupplies = supplies == 0;
					_characterService.CurrentCharacter.PercentageThroughSupply = 0;
					// With nothing left to eat, Hunger rises by one on every tick while the
					// fraction stays pinned at zero.
					_characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hunger(), 1);
				}
			}

			if(!_outOfSupplies && _lastOutOfSupplies)
			{
				// Hunger is cleared to zero on the first tick after the out-of-supplies flag turns
				// false.
				_characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hunger(), 0);
			}
			
			_characterObservable.SuppliesChange(_characterService.CurrentCharacter.PercentageThroughSupply);
			_lastOutOfSupplies = _outOfSupplies;
		}

		public void FuelReduction(float deltaTime)
		{
			if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame) return;

			var baseFuelTime = _config.BaseFuelTime;
			var fuelEfficiency = _characterService.CurrentCharacter.FuelEfficiency;
			// Seconds one fuel unit lasts, e.g. BaseFuelTime 60 and efficiency 5 give 300 s, so a
			// 0.5 s frame burns about 0.0017 of a unit; with efficiency 0 the fraction is 0 and no
			// fuel burns.
			var fuelTime = baseFuelTime * fuelEfficiency;
			if (fuelTime > 0)
			{
				fuelTime = deltaTime * (1f / fuelTime);
			}
			fuelTime /= _config.SurvivalTimerMod(_characterService.CurrentCharacter.SurvivalDiff);

			_characterService.CurrentCharacter.PercentageThroughFuel -= fuelTime;
			if (_characterService.CurrentCharacter.PercentageThroughFuel <= 0)
			{
				// A fuel unit is only taken when the character has one; otherwise the fraction
				// stays at zero.
				if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.Fuel()))
				{
					_characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Fuel(), -1);
					_characterService.CurrentCharacter.PercentageThroughFuel = 1.0f;
				}
				else
				{
					_characterService.CurrentCharacter.PercentageThroughFuel = 0;
				}
			}
			_characterObservable.FuelChange(_characterService.CurrentCharacter.PercentageThroughFuel);
		}


		/// <summary>
		/// Returns false when heat cannot be taken: no character, paused, recovering, or overheated
		/// without enough hull to pay; a zero increase always succeeds.
		/// </summary>
		public bool HeatIncrease(int heatIncrease)
		{
			if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame) return false;
			if (heatIncrease == 0) return true;
			if (_characterService.CurrentCharacter.OverheatState == OverheatState.Recover) return false;

			if (_characterService.CurrentCharacter.OverheatState == OverheatState.Overheat)
			{
				// Venting while overheated costs a share of max hull, e.g. MaxHull 20 and
				// HeatHullDamage 0.25 cost 5, which is allowed only if hull is above 5, so hull 6
				// leaves 1 and hull 5 is refused.
				var maxHull = (int)(_characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.MaxHull()].EffectiveLevel * _config.HeatHullDamage);
				var hullLevel = _characterService.CurrentCharacter.QualitiesPossessedDictionary()[_wellKnownQualityProvider.Hull()].EffectiveLevel;
				if (hullLevel > maxHull)
				{
					OverheatTimer = 0f;
					_characterService.CurrentCharacter.OverheatState = OverheatState.Recover;
					_recoverBank = 0f;
					_characterService.CurrentCharacter.AcquireQuality(_wellKnownQualityProvider.Hull(), -maxHull);
					return true;
				}
				return false;
			}
			else
			{
				// Heat gain is doubled when the heat bar is halved and is capped at MaxHeat.
				_characterService.CurrentCharacter.Heat = _gameState.HeatBarHalved.Value ? Math.Min(_config.MaxHeat, _characterService.CurrentCharacter.Heat + (heatIncrease * 2)) : Math.Min(_config.MaxHeat, _characterService.CurrentCharacter.Heat + (heatIncrease));
				_characterObservable.HeatChange( _characterService.CurrentCharacter.Heat);

				// Overheat starts only when heat lands exactly on MaxHeat, which the cap above
				// makes reachable, and the overheat timer restarts then.
				if (_characterService.CurrentCharacter.OverheatState == OverheatState.Normal && _characterService.CurrentCharacter.Heat == _config.MaxHeat)
				{
					OverheatTimer = 0f;
					_characterService.CurrentCharacter.OverheatState = OverheatState.Overheat;
				}
			}
			return true;
		}

		public void HeatDecrease()
		{
			if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame) return;
			if (_characterService.CurrentCharacter.OverheatState == OverheatState.Normal )
			{
				// Only a Normal ship cools here, by 1 point or 2 when the bar is halved, never
				// below zero; the heat event is still raised in every state.
				_characterService.CurrentCharacter.Heat = _gameState.HeatBarHalved.Value ? Math.Max(0, _characterService.CurrentCharacter.Heat - 2) : Math.Max(0, _characterService.CurrentCharacter.Heat - 1);
			}
			_characterObservable.HeatChange(_characterService.CurrentCharacter.Heat);
		}

		/// <summary>
		/// Has no null check, so the caller must only call it while a current character exists.
		/// </summary>
		public void OverheatStateUpdate(float deltaTime)
		{
			OverheatTimer += deltaTime;

			if (_characterService.CurrentCharacter.OverheatState == OverheatState.Overheat)
			{
				// Overheat lasts OverheatingDuration seconds of accumulated delta, then moves to
				// Recover with an empty heat bank.
				if (OverheatTimer >= _config.OverheatingDuration)
				{
					OverheatTimer = 0.0f;
					_characterService.CurrentCharacter.OverheatState = OverheatState.Recover;
					_recoverBank = 0.0f;
				}
			}
			else
			{
				// This branch runs in every state other than Overheat, including Normal, so heat
				// also drains here outside recovery.
				var heatLoss = (deltaTime / _config.OverheatingExitPeriod) * _config.OverheatingHeatReduction;
				_recoverBank += heatLoss;
				// Heat drops by whole points only once the bank exceeds 1, e.g. 0.2 per call gives
				// 1.2 after six calls, removing 1 and keeping 0.2.
				if (_recoverBank > 1)
				{
					_characterService.CurrentCharacter.Heat -= (int) _recoverBank;
					_characterObservable.HeatChange( _characterService.CurrentCharacter.Heat);
					_recoverBank = _recoverBank % 1;
				}

				// The timer was reset on entering Recover, so recovery ends after
				// OverheatingExitPeriod seconds.
				if (OverheatTimer >= _config.OverheatingExitPeriod)
				{
					_characterService.CurrentCharacter.OverheatState = OverheatState.Normal;
				}
			}
		}

		public void TerrorIncrease(float deltaTime, int terrorState, bool lightsOn)
		{
			if (_characterService.CurrentCharacter == null || _gameState.TimeStopped || _gameState.LoadingGame) return;
			if (_gameState.IsDocked.Value)
			{
				// Docking clears the reported terror state and stops terror from changing.
				_terrorState = 0;
				return;
			}

			// With the lights off a positive state rises one step, e.g. 1 becomes 2 and uses
			// MedTerrorGain.
			if(terrorState > 0 && !lightsOn) {
				terrorState += 1;
			}
			var terrorFreq = 0.0f;
			switch (terrorState)
			{
				case -1: terrorFreq = _config.TerrorLoss; break;
				case  1: terrorFreq = _config.BaseTerrorGain; break;
				case  2: terrorFreq = _config.MedTerrorGain; break;
				case  3: terrorFreq = _config.MaxTerrorGain; break;
				default: break;
			}
			_terrorState = terrorState;
			if (terrorState != 0)
			{
				// Each frequency is seconds per terror point, e.g. TerrorLoss 2 with 0.5 s frames
				// adds 0.25 a call, so the fifth call removes 1 point and keeps 0.25.
				var terrorTime = deltaTime * (1f / terrorFreq);
				TerrorBank += terrorTime;
				if (TerrorBank > 1)
				{
					// State -1 applies the whole banked amount as a loss; the same bank is shared
					// by gain and loss.
					TerrorIncrease((terrorState == -1) ? (int)(-TerrorBank) : (int)TerrorBank);
					TerrorBank = TerrorBank % 1;
				}
			}
		}

		public void TerrorIncrease(int terrorIncrease)
		{
			var currentterror = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Terror());
			var newTerror = currentterror + terrorIncrease;

			// New terror is clamped to the range 0 to 100.
			if (newTerror > 100) newTerror = 100;
			if (newTerror < 0) newTerror = 0;

			// At 100 terror, positive amounts are dropped without writing the quality; decreases
			// always apply.
			if( currentterror < 100 || terrorIncrease < 0)
				_characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Terror(), newTerror);
		}

		public void ResetTerror()
		{
		}

		/// <summary>
		/// Returns the state from the last TerrorIncrease call, including the lights-off step, or 0
		/// after docking.
		/// </summary>
		public int GetTerrorState()
		{
			return _terrorState;
		}

		/// <summary>
		/// The value multiplies supply drain in SupplyReduce and is exposed as
		/// HaloSuppliesMultiplier; 1 means no change.
		/// </summary>
		public void SetHaloSuppliesModifier(float newPercent) {
			_haloSuppliesModifier = newPercent;
		}
	}
}
