/*
 * Shows tutorial tips for the current character when their conditions are met. Init loads the
 * unseen tutorials from the library and subscribes to quality changes, heat changes and dock
 * state. Those events, and the panel, terror, first-port and scout updates, feed state fields that
 * CheckIfTutorialShouldFire reads when it filters the unseen list and displays each match.
 * Displaying a tutorial marks it as read: its id goes into the character's viewed list and it
 * leaves the available list, so it cannot fire again. The available list is empty until Init or
 * ResetTutorials fills it.
 */
using System;
using Priderel.Core;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Data;
using static Skyless.Assets.Code.Skyless.Procgen.NodeZone;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class TutorialService : ITutorialService
    {
        private readonly ICharacterService _characterService;
        private readonly ITutorialLibrary _tutorialLibrary;
        private readonly IPreferencesService _preferencesService;
        private readonly ICharacterObservable _characterObservable;
        private IControllerService _controllerService;
        /// <summary>
        /// Unseen tutorials that can still fire. DisplayTutorial shrinks it, and Init and
        /// ResetTutorials rebuild it from the library.
        /// </summary>
        private List<Tutorial> _availableTutorials = new List<Tutorial>();
        private readonly ITutorialPopupController _popupController;
        private List<IDisposable> _disposables;
        private readonly IGameState _gameState;
        /// <summary>
        /// Cached by DockUpdate from the game state. DockedAt holds the location name while docked
        /// and an empty string otherwise.
        /// </summary>
        private bool IsDocked;
        private String DockedAt;
        /// <summary>
        /// Running total added to by ScoutUpdate and read by ScoutCheck. Nothing in this class
        /// resets it.
        /// </summary>
        private int scoutedThings;
        private ETerrorEffect _terrorEffect;
        /// <summary>
        /// True only during the check made inside UpdateFirstTimePort.
        /// </summary>
        private bool _firstTimePort;
        private bool _overheating;
        /// <summary>
        /// The previous overheating value, so that UpdateOverheating runs a check only when
        /// overheating changes.
        /// </summary>
        private bool _lastheating;


        public TutorialService(
            ICharacterService characterService,
            ITutorialLibrary tutorialLibrary,
            IPreferencesService preferencesService,
            ICharacterObservable characterObservable,
            ITutorialPopupController popupController,
            IGameState gameState)
        {
            _gameState = gameState;
            _characterService = characterService;
            _tutorialLibrary = tutorialLibrary;
            _preferencesService = preferencesService;
            _characterObservable = characterObservable;
            _popupController = popupController;
        }

        public bool ShouldDisplayTutorial(int tutorialId)
        {
            // The disabled flag is checked before the viewed list.
            if (_characterService.CurrentCharacter.TutorialState.TutorialsDisabled)
                return false;
            return
                !_characterService.CurrentCharacter.TutorialState.TutorialsViewed.Contains(tutorialId);
        }

        public void MarkTutorialAsRead(Tutorial tut)
        {
            _characterService.CurrentCharacter.TutorialState.TutorialsViewed.Add(tut.Id);
            _availableTutorials.Remove(tut);
        }

        public void Init()
        {
            _availableTutorials = new List<Tutorial>();
            _availableTutorials = _tutorialLibrary.ReturnUnseenTutorials(
                _characterService.CurrentCharacter.TutorialState.TutorialsViewed);


            // Disposes the old subscriptions so that a repeated Init leaves no duplicate handlers.
            if (_disposables != null)
                foreach (var disposable in _disposables)
                {
                    disposable.Dispose();
                }

            _disposables = new List<IDisposable>();
            // Buffer gathers quality changes into one-second batches on the main thread, ignoring
            // time scale. Where drops empty batches, so a burst of changes causes one check and a
            // quiet second causes none.
            _disposables.Add(
                _characterObservable
                    .WhenQualityLevelChange
                    .Buffer(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale)
                    .Where(x => x.Any())
                    .Subscribe(x => { CheckIfTutorialShouldFire(); }));

            // Reads the character's current Heat instead of the emitted value.
            _disposables.Add(
                _characterObservable
                    .WhenHeatChange
                    .Subscribe(x => { UpdateOverheating(_characterService.CurrentCharacter.Heat); }));

            _disposables.Add(_gameState.IsDocked.Subscribe(y => { DockUpdate(); }));
        }

        public void DockUpdate()
        {
            IsDocked = _gameState.IsDocked.Value;
            DockedAt = IsDocked ? _characterService.CurrentCharacter.GeneratedWorld.LocationName : String.Empty;
            CheckIfTutorialShouldFire();
        }

        public void ScoutUpdate(int i)
        {
            scoutedThings += i;
        }

        public List<Tutorial> ReturnSeenTutorials()
        {
            return _tutorialLibrary.ReturnSeenTutorials(_characterService.CurrentCharacter.TutorialState.TutorialsViewed);
        }

        public void CheckIfTutorialShouldFire()
        {
            var tutToDisplay = new List<Tutorial>();

            // The LINQ chain is lazy: every filter runs at ToList, against the field values at
            // that moment.
            var tutsForConsideration = _availableTutorials.Where(x => x.OpenFor(_characterService.CurrentCharacter));

            // Until PanelsUpdate supplies a controller service, tutorials must pass NoPanelTest
            // instead of PanelTest.
            if (_controllerService != null)
                tutsForConsideration = tutsForConsideration.Where(x => x.PanelTest(_controllerService));
            else
                tutsForConsideration = tutsForConsideration.Where(x => x.NoPanelTest());

            tutsForConsideration = tutsForConsideration.Where(x => x.TerrorCheck(_terrorEffect));
            tutsForConsideration = tutsForConsideration.Where(x => x.OverheatCheck(_overheating));
            tutsForConsideration = tutsForConsideration.Where(x => x.DockCheck(IsDocked, DockedAt));
            tutsForConsideration = tutsForConsideration.Where(x => x.ScoutCheck(scoutedThings));
            tutsForConsideration = tutsForConsideration.Where(x => x.FirstTimePortCheck(_firstTimePort));

            // Materialising first is required because DisplayTutorial removes items from
            // _availableTutorials. Enumerating the lazy query while it changed would throw.
            var tutsForCheck = tutsForConsideration.ToList();

            tutsForCheck.ForEach(DisplayTutorial);
        }

        public void ResetTutorials()
        {
            // Clears every viewed id and then rebuilds the available list, so every tutorial in
            // the library can fire again.
            _characterService.CurrentCharacter.TutorialState.TutorialsViewed = new List<int>();
            _availableTutorials = new List<Tutorial>();
            _availableTutorials = _tutorialLibrary.ReturnUnseenTutorials(
                _characterService.CurrentCharacter.TutorialState.TutorialsViewed);

            //Destroys all tips in container
            if (_popupController.PopupPresenter != null)
            {
                // Unity's Destroy is deferred to the end of the frame, so childCount stays the
                // same during the loop and each child is reached by its index.
                for (int i = 0; i < _popupController.PopupPresenter.TipsContainer.childCount; i++)
                {
                    UnityEngine.Object.Destroy(_popupController.PopupPresenter.TipsContainer.GetChild(i).gameObject);
                }
            }
        }

        public void HideTutorialPopup()
        {
            if (_popupController.PopupPresenter != null)
                _popupController.ClosePopup();
        }

        private void DisplayTutorial(Tutorial tut)
        {
            // If tutorials are disabled, the popup is skipped but the tutorial is still marked as
            // read. It will not appear later even if tutorials are enabled again.
            if (ShouldDisplayTutorial(tut.Id))
            {
                _popupController.DisplayTutorial(tut);
            }

            MarkTutorialAsRead(tut);
        }

        public void PanelsUpdate(IControllerService controllerService)
        {
            // Once this is set, later checks use PanelTest with this service.
            _controllerService = controllerService;

            CheckIfTutorialShouldFire();
        }

        public void UpdateTerrorEffect(ETerrorEffect terrorEffect)
        {
            _terrorEffect = terrorEffect;
            CheckIfTutorialShouldFire();
        }

        public void UpdateFirstTimePort()
        {
            // The flag is set only for this check and cleared straight after, so
            // FirstTimePortCheck sees true once per call.
            _firstTimePort = true;
            CheckIfTutorialShouldFire();
            _firstTimePort = false;
        }

        public void UpdateOverheating(int heat)
        {
            // Overheating means exactly 100. For example, heat going from 99 to 100 flips the flag
            // to true and runs a check, staying at 100 runs no check, and dropping to 80 runs a
            // check again.
            _overheating = heat == 100;

            if (_overheating != _lastheating)
            {
                CheckIfTutorialShouldFire();
            }

            _lastheating = _overheating;
        }
    }
}
