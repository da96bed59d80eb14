/*
 * Keeps the survival HUD and heat bar in step with the current character's qualities. DisplayHUD
 * first releases any earlier subscriptions and reads the starting levels. It then sets the Adrift
 * quality from the fuel state and creates the presenters on its first call, or shows them again on
 * later calls. Last, it subscribes to the character's change streams. Subscriptions made with
 * Subscribe or ObserveQualityChange are kept in _disposables, so HideHUDUiObject or the next
 * DisplayHUD can release them. Many handlers read levels again from CurrentCharacter instead of
 * using the event payload. The public methods that touch the presenters need DisplayHUD to have
 * created them.
 */
using System;
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Game.Data;
using TMPro;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class SurvivalHUDController : Controller, IHUDController
    {
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterObservable _characterObservable;
        private readonly IConfiguration _config;
        private readonly IPresenterFactory<ISurvivalHudPresenter> _survivalHudPresenterFactory;
        private readonly IPresenterFactory<IHeatPresenter> _heatPresenterFactory;
        private readonly IGameState _gameState;

        /// <summary>
        /// Both presenters stay null until the first DisplayHUD with a character. After that they
        /// are reused, not created again.
        /// </summary>
        private ISurvivalHudPresenter _survivalHudPresenter;
        private IHeatPresenter _heatPresenter;
        /// <summary>
        /// Holds the handles from DisplayHUD's subscriptions. It is null before the first display
        /// and becomes a new empty list after each disposal.
        /// </summary>
        private List<IDisposable> _disposables;
        /// <summary>
        /// Set by UpdateTerrorPercent to the Terror level divided by 100, so level 45 gives 0.45.
        /// Update reads it.
        /// </summary>
        private float _targetTerrorPercent;

        /// <summary>
        /// Only stores the dependencies. Nothing is created or subscribed until DisplayHUD runs.
        /// </summary>
        public SurvivalHUDController(ICharacterService characterService, IWellKnownQualityProvider wellKnownQualityProvider, 
                ICharacterObservable characterObservable, IConfiguration config, IPresenterFactory<ISurvivalHudPresenter> survivalHudPresenterFactory,
                IPresenterFactory<IHeatPresenter> heatPresenterFactory, IGameState gameState)
        {
            _characterService = characterService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterObservable = characterObservable;
            _config = config;
            _survivalHudPresenterFactory = survivalHudPresenterFactory;
            _heatPresenterFactory = heatPresenterFactory;
            _gameState = gameState;
        }

        /// <summary>
        /// Can be called more than once. Earlier subscriptions are disposed first, so handlers do
        /// not pile up and update the presenters twice for one change.
        /// </summary>
        public void DisplayHUD()
        {
            if (_disposables != null && _disposables.Count > 0)
            {
                DisposeOfObserables();
            }

            _disposables = new List<IDisposable>();
                
            // These defaults are overwritten below whenever a character exists. With no character,
            // the method returns before using them.
            var cachedFuelLevel = 0;
            var cachedSuppliesLevel = 0;
            var cachedNightmaresLevel = 1;
            var cachedTerrorLevel = 1;
            var cachedHullLevel = 0;
            var cachedMaxHullLevel = 0;
            var cachedCrewLevel = 0;
            var cachedQuartersLevel = 0;

            var character = _characterService.CurrentCharacter;
            // With no current character, nothing is shown or subscribed, and _disposables stays an
            // empty list.
            if (character == null)
            {
                return;
            }
            
            cachedFuelLevel = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Fuel());
            cachedSuppliesLevel = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Supplies());
            
            // The supplies display falls back to Petrichor when Supplies is zero or less. For
            // example, Supplies 0 and Petrichor 7 shows 7. UpdatePetrichor applies the same rule
            // later.
            if (cachedSuppliesLevel <= 0)
            {
                cachedSuppliesLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Petrichor());
            }
            
            cachedNightmaresLevel = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Nightmares());
            cachedTerrorLevel = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Terror());
            cachedHullLevel = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull());
            cachedMaxHullLevel = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());
            cachedCrewLevel = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
            cachedQuartersLevel = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());

            // Adrift is cleared when any fuel is left, either whole units or a partly used one.
            // For example, fuel 0 with PercentageThroughFuel 0.3 still clears it.
            if (character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Adrift()) >= 1)
            {
                if (cachedFuelLevel > 0 || character.PercentageThroughFuel > 0f)
                {
                    character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Adrift(), 0);
                }
            }

            // Adrift is set when whole and partial fuel are both used up. Together with the check
            // above, this makes Adrift match the fuel state. UpdateFuel applies the same rule on
            // each fuel change.
            if (cachedFuelLevel <= 0 && character.PercentageThroughFuel <= 0f)
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Adrift(), 1);
            }
            
            // HideHUDUiObject only hides the presenters, so later calls show them again instead of
            // creating new ones.
            if (_survivalHudPresenter == null)
            {
                _survivalHudPresenter = _survivalHudPresenterFactory.Create(Director.HUD, string.Empty);
                
            }
            else
            {
                ShowHUDUiObject();
            }

            if (_heatPresenter == null)
            {
               _heatPresenter = _heatPresenterFactory.Create(Director.Footer, string.Empty); 
            }
            else
            {
                _heatPresenter.ShowHeatUiObject();
            }

            // Init runs on every display, whether the presenter is new or reused. MaxHeat is then
            // taken from the configuration.
            _heatPresenter.Init();
            _heatPresenter.MaxHeat = _config.MaxHeat;
            // Each HeatBarHalved change sets the HalfBar bool on the heat bar through
            // HeatBarSizeChange.
            _disposables.Add(_gameState.HeatBarHalved.Subscribe(y => HeatBarSizeChange()));
            // The starting values go to the presenter in one call. Later changes arrive through
            // the subscriptions below.
            _survivalHudPresenter.Init(cachedFuelLevel, character.PercentageThroughFuel, cachedSuppliesLevel,
                character.PercentageThroughSupply, cachedNightmaresLevel, cachedTerrorLevel, false, cachedHullLevel,
                cachedMaxHullLevel, cachedCrewLevel, cachedQuartersLevel);
            
            _survivalHudPresenter.Hold = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
            _survivalHudPresenter.OccupiedHold = character.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold());
            
			// Subscribe to character ObserveQualityChange reactive event to bind UI
			_disposables.Add(_characterObservable.WhenFuelChange.Subscribe(x => UpdateFuel(x)));
			_disposables.Add(_characterObservable.WhenSuppliesChange.Subscribe(x => _survivalHudPresenter.UpdateSuppliesPercentage(x)));
			// The Hull and Crew streams ignore their payload and only ask the presenter to refresh
			// itself.
			_disposables.Add(_characterObservable.WhenHullChange.Subscribe(x => _survivalHudPresenter.UpdateHull()));
			_disposables.Add(_characterObservable.WhenCrewChange.Subscribe(x => _survivalHudPresenter.UpdateCrew()));
            _disposables.Add(_characterObservable.WhenManifestEffectsChange.Subscribe(x => _survivalHudPresenter.UpdateManifestEffects(x)));
            
			// Fuel takes the event's EffectiveLevel directly, while most quality handlers below
			// read the level again from CurrentCharacter.
			_disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Fuel(), x => { _survivalHudPresenter.Fuel = x.EffectiveLevel; }));
			
			// Supplies and Petrichor both drive the single supplies display. UpdateSupplies and
			// UpdatePetrichor decide which value is shown.
			_disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Supplies(), x => { UpdateSupplies(); }));
			
			_disposables.Add(
                _characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Petrichor(), x =>
                {
                    UpdatePetrichor();
                }));
			
			_disposables.Add(
				_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Terror(), x =>
				{
                    _survivalHudPresenter.UpdateTerrorPercentage(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Terror()));
				}));

			_disposables.Add(
				_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Nightmares(), x =>
				{
					_survivalHudPresenter.Nightmares = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Nightmares());
				}));

            _disposables.Add(
                _characterObservable.ObserveQualityChange(_wellKnownQualityProvider.MaxHold(), x =>
                {
                    _survivalHudPresenter.Hold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
                }));

            _disposables.Add(
                _characterObservable.ObserveQualityChange(_wellKnownQualityProvider.MaxHull(), x =>
                {
                    UpdateMaxHull();
                }));

            _disposables.Add(
                _characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Hull(), x =>
                {
                    _survivalHudPresenter.Hull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull());
                }));

            _disposables.Add(
                _characterObservable.ObserveQualityChange(_wellKnownQualityProvider.OccupiedHold(), x =>
                {
                    _survivalHudPresenter.OccupiedHold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.OccupiedHold());
                }));
            
            // The heat value is read from the character's Heat property, not from the stream's
            // payload.
            _disposables.Add(_characterObservable.WhenHeatChange.Subscribe(x => { _heatPresenter.Heat = _characterService.CurrentCharacter.Heat; }));
			
            _disposables.Add(
                _characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Crew(), x =>
                {
                    _survivalHudPresenter.Crew = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
                }));

            _disposables.Add(
                _characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Quarters(), x =>
                {
                    UpdateQuarters();
                }));
            
            // Returning to the title screen hides the HUD. That also disposes the subscriptions
            // stored in _disposables.
            _gameState.ReturningToTitleScreen.BindSingleTrigger(() =>
            {
                HideHUDUiObject();
            }, true);

            // Each heat change causes exactly one call: Overheated at or above MaxHeat, Cooled
            // below it. With MaxHeat 100, heat 100 overheats and heat 99 cools.
            _disposables.Add(_characterObservable.WhenHeatChange.Where(x => x >= _config.MaxHeat)
                .Subscribe(x => _heatPresenter.Overheated()));

            _disposables.Add(_characterObservable.WhenHeatChange.Where(x => x < _config.MaxHeat)
                .Subscribe(x => _heatPresenter.Cooled()));
            
            _disposables.Add(_characterObservable.ObserveQualityChange(_wellKnownQualityProvider.Date(), x =>
            {
                UpdateDate();
            }));
            // Shows the current date now instead of waiting for the next Date change.
            UpdateDate();
        }

        /// <summary>
        /// Reads the presenter's current terror percentage and its distance from the target set by
        /// UpdateTerrorPercent. The presenter must already exist.
        /// </summary>
        public void Update()
        {
            var terrorPercent = _survivalHudPresenter.GetTerrorPercentage();
        
            var distanceFromTarget = _targetTerrorPercent - terrorPercent;
        }
        /// <summary>
        /// The Terror level is divided by 100 as a float, so level 45 gives a target of 0.45.
        /// </summary>
        public void UpdateTerrorPercent()
        {
            _targetTerrorPercent = (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Terror()) / 100.0f);
        }
        
        /// <summary>
        /// Hull is refreshed only when MaxHull is non-zero. With a maximum of 0, the hull shown is
        /// left as it is.
        /// </summary>
        public void UpdateMaxHull()
        {
            _survivalHudPresenter.MaxHull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());

            if (_survivalHudPresenter.MaxHull != 0)
            {
                _survivalHudPresenter.Hull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull());
            }
        }
        
        /// <summary>
        /// Crew is refreshed only when there are quarters and no locomotive change is in progress.
        /// ForceUpdateQuarters skips both checks.
        /// </summary>
        public void UpdateQuarters()
        {
            _survivalHudPresenter.Quarters = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());

            if (_survivalHudPresenter.Quarters != 0 && !_gameState.ChangingLocomotives)
            {
                _survivalHudPresenter.Crew = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
            }
        }

        public void ForceUpdateQuarters()
        {
            _survivalHudPresenter.Crew = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Crew());
        }

        /// <summary>
        /// Refreshes only the three capacity values. Current Hull, Crew and OccupiedHold are not
        /// read again here.
        /// </summary>
        public void UpdateForEnhancements()
        {
            _survivalHudPresenter.MaxHull = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull());
            _survivalHudPresenter.Hold = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHold());
            _survivalHudPresenter.Quarters = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters());
        }

        private void HeatBarSizeChange()
        {
            _heatPresenter.BarSize.SetBool("HalfBar", _gameState.HeatBarHalved.Value);
        }

        /// <summary>
        /// Receives the fuel percentage from WhenFuelChange and updates the bar. It then applies
        /// the Adrift rule from DisplayHUD again: Adrift is cleared when partial or whole fuel
        /// remains, and set when the percentage is zero or less and Fuel is at level 0 or lower.
        /// </summary>
        private void UpdateFuel(float percentage)
        {
            _survivalHudPresenter.UpdateFuelPercentage(percentage);

            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Adrift()) == 1)
            {
                if (percentage > 0f || _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Fuel()) > 0)
                {
                    _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Adrift(), 0);
                }
            }
            
            if (percentage <= 0f && _characterService.CurrentCharacter.HasQualityAtLevelOrLower(_wellKnownQualityProvider.Fuel(), 0))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Adrift(), 1);
            }
        }

        /// <summary>
        /// After this, the hidden HUD stops reacting to changes until DisplayHUD subscribes again.
        /// Both presenters must already exist.
        /// </summary>
        public void HideHUDUiObject()
        {
            if (_disposables != null && _disposables.Count > 0)
            {
                DisposeOfObserables();
            }
            
            _heatPresenter.HideHeatUiObject();
            _survivalHudPresenter.HideHUDUiObject();
        }

        public void ShowHUDUiObject()
        {
            _survivalHudPresenter.ShowHUDUiObject();
        }
        public void UpdateSupplies()
        {
            int supplies = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Supplies());
            // HungerPangs is reset to 0 only when the display moves from 0 to positive supplies.
            // For example, a display of 0 followed by supplies of 3 clears it. The comparison must
            // run before Supplies is overwritten below.
            if (_survivalHudPresenter.Supplies == 0 && supplies > 0)
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.HungerPangs(), 0);
            }

            _survivalHudPresenter.Supplies = supplies;
        }
        public void UpdatePetrichor()
        {
            // Petrichor replaces the supplies display only while Supplies is zero or less.
            // Otherwise a Petrichor change does not alter the display.
            if (_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Supplies()) <= 0)
            _survivalHudPresenter.Supplies = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Petrichor());
        }

        private void DisposeOfObserables()
        {
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            
            // A fresh list replaces the old one so the disposed handles are not disposed again by
            // a later hide or display.
            _disposables = new List<IDisposable>();
        }

        public void UpdateDate()
        {
            // Turns the Date quality level into display text with MessageHelper.GetInGameTime and
            // writes it to the presenter's Date text field.
            var time = MessageHelper.GetInGameTime(_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Date()), true);
            _survivalHudPresenter.Date.text = time;
        }

        public void StartStartSuppliesFollowDrop()
        {
           // Passes straight through to the presenter, so DisplayHUD must have run first.
           _survivalHudPresenter.StartSuppliesFollowDrop();
        }

        public void TriggerAnimation(string trigger)
        {
            // Sets the named trigger on the animator that the HUD presenter returns.
            _survivalHudPresenter.GetSurvivalHudAnimator().SetTrigger(trigger);
        }
    }
}
