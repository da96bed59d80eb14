/*
 * Drives the officer HUD by creating a presenter, filling it with the current character's avatar,
 * name, equipped officers and experience progress, and then keeping it current through reactive
 * subscriptions to character and game-state streams. DisplayHud is the entry point. It disposes
 * any earlier subscriptions, creates the presenter and stores each new subscription in
 * _disposables, so ClearOutOfficerHudPresenter or a later DisplayHud can end them together. When
 * an equip or unequip event targets an officer slot, AssignOfficers redraws every officer slot
 * from the character's possessions. During the tutorial the progression buttons are disabled and
 * experience and level-spend tracking are never subscribed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Presentation.Enums;
using Sirenix.Utilities;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;


namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public class OfficerHudController : Controller, IOfficerHudController
    {
        private readonly IPresenterFactory<IOfficerHudPresenter> _officerHudPresenterFactory;
        private readonly ICharacterProgressionController _charProgController;
        private readonly ICharacterProgressionService _characterProgressionService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly ICharacterRepository _characterRepository;
        private readonly ICharacterService _characterService;
        private readonly ICharacterObservable _charOb;
        private readonly IGameState _gameState;

        /// <summary>
        /// Collects the subscriptions made by DisplayHud and SetupTriggerBind. It is null until
        /// DisplayHud first runs, which is why both DisplayHud and ClearOutOfficerHudPresenter
        /// check for null before disposing.
        /// </summary>
        private List<IDisposable> _disposables;

        // Officers
        private IOfficerHudPresenter _presenter;

        public OfficerHudController(
            IPresenterFactory<IOfficerHudPresenter> officerHudPresenterFactory,
            ICharacterProgressionController charProgController,
            ICharacterProgressionService characterProgressionService,
            IWellKnownQualityProvider wellKnownQualityProvider,
            ICharacterRepository characterRepository, 
            ICharacterService characterService,
            ICharacterObservable charOb,
            IGameState gameState)
            
        {
            _officerHudPresenterFactory = officerHudPresenterFactory;
            _charProgController = charProgController;
            _characterProgressionService = characterProgressionService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _characterRepository = characterRepository;
            _characterService = characterService;
            _charOb = charOb;
            _gameState = gameState;
        }

        public void DisplayHud(IFooterController footer)
        {
            // Disposing earlier subscriptions first keeps a repeated DisplayHud call from stacking
            // duplicate handlers, which would each refresh the presenter on every event.
            if (_disposables != null && _disposables.Count > 0)
                DisposeOfObserables();
            
            // This flag decides whether the progression buttons get click handlers and whether
            // experience and level-spend tracking is wired at all.
            var isTutorial = _characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.InTutorial());
            _disposables = new List<IDisposable>();
            _presenter = _officerHudPresenterFactory.Create(Director.HUD, string.Empty);
            _presenter.Init(_characterRepository.ReturnAvatarImage(_characterService.CurrentCharacter.LineageFolderName),
                _characterService.CurrentCharacter.Name);
            if (!isTutorial)
            {
                // Both buttons toggle the progression panel with the footer given to DisplayHud.
                // SetupTriggerBind then keeps their interactable state in step with
                // CannotChangeStorylet.
                _presenter.CharProgArrowButton.SetOnClick(() => this._charProgController.Toggle(footer));
                SetupTriggerBind(_presenter.CharProgArrowButton);
                _presenter.CharProgAvatarButton.SetOnClick(() => this._charProgController.Toggle(footer));
                SetupTriggerBind(_presenter.CharProgAvatarButton);
            }
            else
            {
                // In the tutorial these buttons get no click handler and no CannotChangeStorylet
                // binding, so nothing in this class re-enables them.
                _presenter.CharProgAvatarButton.interactable = false;
                _presenter.CharProgArrowButton.interactable = false;
            }

            foreach (var officer in _wellKnownQualityProvider.Officers())
            {
                // Each officer slot gets its own equip and unequip filter. A matching event
                // redraws every officer slot, not only the one that changed.
                var officer1 = officer;
                _disposables.Add(_charOb.WhenEquipThing.Where(x => x.AssignToSlot == officer1)
                    .Subscribe(x => AssignOfficers()));
                _disposables.Add(_charOb.WhenUnequipThing.Where(x => x.AssignToSlot == officer1)
                    .Subscribe(x => AssignOfficers()));
            }

            // Set Officers
            AssignOfficers();

            // Character Progression
            _characterProgressionService.InitCharacterProgressionService();
            if (!isTutorial)
            {
                // This pushes the starting progress once; the subscription below repeats the same
                // calculation on every experience change.
                _presenter.CurrentExpChanged(_characterProgressionService.ProgressThroughCurrLevel(),
                    _characterProgressionService.ExpRequiredForNextLevel());

                _disposables.Add(_charOb.WhenCurrentExpChange.Subscribe(x =>
                    _presenter.CurrentExpChanged(_characterProgressionService.ProgressThroughCurrLevel(),
                        _characterProgressionService.ExpRequiredForNextLevel())));

                // Both Level and LevelSpend feed the glow, because it depends on the gap between
                // them, so a change to either one re-evaluates it.
                _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.Level(),
                    x => ShouldLevelSpendGlow()));
                _disposables.Add(_charOb.ObserveQualityChange(_wellKnownQualityProvider.LevelSpend(),
                    x => ShouldLevelSpendGlow()));
                // Define if there are free levels to spend
                ShouldLevelSpendGlow();
            }

            // Returning to the title screen tears down all subscriptions and the presenter.
            // Pausing hides the officer panel and unpausing shows it again.
            _disposables.Add(_gameState.ReturningToTitleScreen.Where(x => x).Subscribe(y => ClearOutOfficerHudPresenter()));
            _disposables.Add(_gameState.GamePaused.Where(x => x).Subscribe(y => HideOfficerPanel()));
            _disposables.Add(_gameState.GamePaused.Where(x => !x).Subscribe(y => ShowOfficerPanel()));
        }
        

        /// <summary>
        /// This only re-initialises the avatar and name. It needs DisplayHud to have created
        /// _presenter first, otherwise _presenter is null here.
        /// </summary>
        public void UpdateCharacter()
        {
            _presenter.Init(_characterRepository.ReturnAvatarImage(_characterService.CurrentCharacter.LineageFolderName),
                _characterService.CurrentCharacter.Name);
        }
        
        private void ShouldLevelSpendGlow()
        {
            var levelSpend =_characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.LevelSpend());
            // This is the number of levels not yet spent. For example, Level 5 with LevelSpend 3
            // gives 2 and a glowing arrow; Level 3 with LevelSpend 3 gives 0 and no glow.
            var expTowardsLevel = _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()) - levelSpend;
            var upArrowGlowFlag = levelSpend < _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level());
            _presenter.LevelUpArrowShouldGlow(upArrowGlowFlag, expTowardsLevel, _characterService.CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Level()));
        }

        

        private void AssignOfficers()
        {
            // This tutorial test requires InTutorial at level 1 or higher, and the result is
            // passed through to the presenter for each assigned officer.
            var isTutorial = _characterService.CurrentCharacter.HasQualityAtLevelOrHigher(
                _wellKnownQualityProvider.InTutorial(), 1);
            foreach (var officer in _wellKnownQualityProvider.Officers())
            {
                var possessions = _characterService.GetPossessionsForSlot(officer);
             
                // A slot is cleared only when every possession is None or Equippable, which
                // includes the case where the slot has no possessions. Any other status leaves the
                // slot as it is before the assignment pass.
                if (possessions.All(x => x.EquipmentStatus == EquipmentStatus.None || x.EquipmentStatus == EquipmentStatus.Equippable))
                    ClearOfficer(officer.Name);

                // Each Equipped possession in the slot is sent to the presenter in turn, together
                // with its icon and its usable story id.
                foreach (var possession in possessions)
                    if (possession.EquipmentStatus == EquipmentStatus.Equipped)
                        AssignNewOfficer(
                            ImageHelper.GetIcon(possession.ImageName, IconSize.Normal),
                            officer.Name, possession.UsableStoryId, isTutorial);
            }
        }

        private void AssignNewOfficer(Sprite image, string slotCategoryCategory, int storyletId, bool inTutorial)
        {
            _presenter.AssignOfficer(image, slotCategoryCategory, storyletId, inTutorial);
        }

        /// <summary>
        /// This is public so callers outside the class can empty a single slot, identified by the
        /// slot's name.
        /// </summary>
        public void ClearOfficer(string slotCategoryCategory)
        {
            _presenter.ClearOfficer(slotCategoryCategory);
        }
        
        /// <summary>
        /// Two opposite filters on CannotChangeStorylet disable the button while it is true and
        /// enable it again when it becomes false. Both subscriptions go into _disposables, so they
        /// end together with the HUD.
        /// </summary>
        private void SetupTriggerBind(Button button)
        {
            _disposables.Add
            (   _gameState.CannotChangeStorylet
                    .Where(x => x)
                    .Subscribe(y => button.interactable = false)
            );
           
            _disposables.Add
            (   _gameState.CannotChangeStorylet
                .Where(x => !x)
                .Subscribe(y => button.interactable = true)
            );
        }

        private void HideOfficerPanel()
        {
            // Passing true on pause hides the panel; ShowOfficerPanel passes false on unpause.
            _presenter.OfficerToggle(_presenter, true);
        }
        
        private void ShowOfficerPanel()
        {
            _presenter.OfficerToggle(_presenter, false);
        }


        /// <summary>
        /// This can run before DisplayHud, because the null checks skip both the disposal step and
        /// the presenter disposal.
        /// </summary>
        public void ClearOutOfficerHudPresenter()
        {
            if (_disposables != null && _disposables.Count > 0)
                DisposeOfObserables();
            if (_presenter != null)
                _presenter.Dispose();
        }

        
        /// <summary>
        /// Disposes each stored subscription and then swaps in an empty list, so later Add calls
        /// need no null check.
        /// </summary>
        private void DisposeOfObserables()
        {
            foreach (var disposable in _disposables)
                disposable.Dispose();
            _disposables = new List<IDisposable>();
        }
    }
}
