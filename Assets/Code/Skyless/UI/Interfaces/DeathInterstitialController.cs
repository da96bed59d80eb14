/*
 * Runs the death screen shown when the player's captain dies. CreationScene sets the game state to
 * "in the death screen". For legacy-mode characters it goes straight to the legacy screen.
 * Otherwise it swaps every loaded scene except "UI" for the character-creation scene and builds
 * the panel through Init. Init creates the death presenter and three buttons: quit to title,
 * resume from the last autosave, and pass on a legacy. Each button click starts a Director
 * crossfade, and the crossfade callback performs the transition. _deathPresenter is shared by
 * every route: Init sets it, and whichever route is taken destroys it.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Presenters.Death;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public class DeathInterstitialController : Controller, IDeathInterstitialController
    {
        private readonly IPresenterFactory<IDeathInterstitialPresenter> _deathPresenterFactory;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly IPresenterFactory<IDeathChoicePresenter> _availableFacetPresenterFactory;
        private readonly IGameState _gameState;
        private readonly ISFXService _sfxService;
        private readonly IMusicService _musicService;
        private readonly ICharacterService _characterService;
        private readonly ILegacyScreenController _legacyScreenController;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        /// <summary>
        /// Set only by Init. LoadLegacyScreen null-checks it because the legacy-mode branch of
        /// CreationScene gets there without Init having run. ReturnToTitleScreen and
        /// ContinueFromLastSave use it without a check.
        /// </summary>
        private IDeathInterstitialPresenter _deathPresenter;
        
        /// <summary>
        /// Scene names passed to SceneManager.LoadSceneAsync, so they have to match scene names in
        /// the build.
        /// </summary>
        private const string TITLE_SCREEN = "Title Screen";
        private const string INIT_GAME = "Init Game";
        private const string CREATION_SCREEN = "CharacterCreation";

        public DeathInterstitialController(IPresenterFactory<IDeathInterstitialPresenter> deathPresenterFactory, IPresenterFactory<IMenuButtonPresenter> buttonFactory, IPresenterFactory<IDeathChoicePresenter> availableFacetPresenterFactory,
            IGameState gameState, ISFXService sfxService, IMusicService musicService, ICharacterService characterService, ILegacyScreenController legacyScreenController, IRuntimeInputHandler runtimeInputHandler)
        {
            _deathPresenterFactory = deathPresenterFactory;
            _buttonFactory = buttonFactory;
            _availableFacetPresenterFactory = availableFacetPresenterFactory;
            _gameState = gameState;
            _sfxService = sfxService;
            _musicService = musicService;
            _characterService = characterService;
            _legacyScreenController = legacyScreenController;
            _runtimeInputHandler = runtimeInputHandler;
        }

        /// <summary>
        /// Builds the death panel under Director.TitleScreen. CreationScene calls it last, after
        /// the creation scene load has been requested. Atmosphere stops and the defeat track plays
        /// as an interrupt before any UI is created.
        /// </summary>
        private void Init()
        {
            _sfxService.StopAtmosphere();
            _musicService.PlayInterrupt(_musicService.TrackListing.Defeat, true);
            
            _deathPresenter = _deathPresenterFactory.Create(Director.TitleScreen);
            _deathPresenter.Init("The High Wilderness claims another");
            
            
            // The footer button records the character as being at the death screen, then fades to
            // the title screen.
            var buttonPresenter = _buttonFactory.Create(_deathPresenter.FooterButton);
            buttonPresenter.WhenClickButton.Subscribe(x =>
            {
                MarkCharacterDead();
            });
            buttonPresenter.ButtonText = "Quit to Title Screen";
            
            
            // The left and right columns both use the death-choice presenter. Each gets its own
            // menu button inside its ButtonContainer before Init is called on the column.
            var availableFacetPresenter = _availableFacetPresenterFactory.Create(_deathPresenter.LeftContainer);
            
            var replayFromAutoSavePresenter = _buttonFactory.Create(availableFacetPresenter.ButtonContainer);
            replayFromAutoSavePresenter.WhenClickButton.Subscribe(x =>
            {
                // Music fades on the slow timing, the same as the crossfade. PrepareToContinue
                // only runs from the crossfade's callback.
                _musicService.StopMusic(FadeTimes.Slow);
                Director.Crossfade(FadeTimes.Slow, () => PrepareToContinue());
            });
            replayFromAutoSavePresenter.ButtonText = "Resume from last autosave";
            
            availableFacetPresenter.Init("It is not my time!", true, "death_screen_restart");
            
            
            var legacyPresenter = _availableFacetPresenterFactory.Create(_deathPresenter.RightContainer);
            
            var legacyButtonPresenter = _buttonFactory.Create(legacyPresenter.ButtonContainer);
            legacyButtonPresenter.WhenClickButton.Subscribe(x =>
            {
                Director.Crossfade(FadeTimes.Medium, () => MoveToLegacy());
            });
            legacyButtonPresenter.ButtonText = "Pass on a legacy to a new captain";
            
            legacyPresenter.Init("All things must end", true, "death_screen_legacy");
            
            
            // Explicit navigation gives the gamepad two columns above one footer button. Resume
            // and legacy move left and right to each other and both move down to the title button,
            // which moves up only to resume. Navigation is a struct, so each copy is edited and
            // assigned back to its button.
            var replayButtonNav = replayFromAutoSavePresenter.Button.navigation;
            replayButtonNav.mode = Navigation.Mode.Explicit;
            replayButtonNav.selectOnRight = legacyButtonPresenter.Button;
            replayButtonNav.selectOnDown = buttonPresenter.Button;
            replayFromAutoSavePresenter.Button.navigation = replayButtonNav;

            var legacyButtonNav = legacyButtonPresenter.Button.navigation;
            legacyButtonNav.mode = Navigation.Mode.Explicit;
            legacyButtonNav.selectOnLeft = replayFromAutoSavePresenter.Button;
            legacyButtonNav.selectOnDown = buttonPresenter.Button;
            legacyButtonPresenter.Button.navigation = legacyButtonNav;
            
            var titleButtonNav = buttonPresenter.Button.navigation;
            titleButtonNav.mode = Navigation.Mode.Explicit;
            titleButtonNav.selectOnUp = replayFromAutoSavePresenter.Button;
            buttonPresenter.Button.navigation = titleButtonNav;
            
            
            // Resume starts as the gamepad selection, and null is passed as the back action for
            // this screen.
            _runtimeInputHandler.SetFirstSelected(replayFromAutoSavePresenter.Button.gameObject);
            _runtimeInputHandler.SetBackAction(null);
        }

        /// <summary>
        /// Writes the death-screen marker for the current character's lineage folder first, then
        /// fades slowly to ReturnToTitleScreen.
        /// </summary>
        private void MarkCharacterDead()
        {
            _characterService.MarkPlayerAtDeathScreen(_characterService.CurrentCharacter.LineageFolderName);
            Director.Crossfade(FadeTimes.Slow, () => ReturnToTitleScreen());
        }
        
        /// <summary>
        /// Reached from the legacy button's crossfade, after Init has built the panel and the
        /// creation scene was requested. Passing true makes the legacy controller Show rather than
        /// create its own scene.
        /// </summary>
        private void MoveToLegacy()
        {
            LoadLegacyScreen(true);
        }
        
        /// <summary>
        /// Entry point for the death screen; InDeathScreen is set on both branches. Legacy-mode
        /// characters never see the death panel: LoadLegacyScreen(false) makes the legacy
        /// controller build its own scene.
        /// </summary>
        public void CreationScene()
        {
            _gameState.InDeathScreen = true;

            if (_characterService.CurrentCharacter.LegacyMode)
            {
                LoadLegacyScreen(false);
            }
            else
            {
                _sfxService.StopAtmosphere();
                // ReturningToTitleScreen is forced true while scenes are swapped and forced false
                // after the reactive properties are reset. SetValueAndForceNotify notifies
                // subscribers even when the value is unchanged.
                _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);
                var numberOfScenes = SceneManager.sceneCount;
                List<Scene> sceneList = new List<Scene>();
                // The snapshot is taken before the creation scene is requested, so it holds every
                // loaded scene except "UI" and never the new creation scene.
                for (var i = 0; i < numberOfScenes; i++)
                {
                    var curScene = SceneManager.GetSceneAt(i);

                    if (curScene.name != "UI")
                    {
                        sceneList.Add(curScene);
                    }
                }

                // Loads additively, then unloads the snapshot. Both calls are asynchronous, so the
                // old scenes can still be present when Init runs below.
                SceneManager.LoadSceneAsync(CREATION_SCREEN, LoadSceneMode.Additive);

                sceneList.ForEach(x => SceneManager.UnloadSceneAsync(x));
                _gameState.InitGameStateReactiveProperties();
                _gameState.ReturningToTitleScreen.SetValueAndForceNotify(false);
                Init();
            }
        }

        /// <summary>
        /// creationSceneExists chooses between Show, which uses the scene already loaded, and the
        /// legacy controller's CreationScene. victory is false on both routes because each starts
        /// from a death.
        /// </summary>
        private void LoadLegacyScreen(bool creationSceneExists)
        {
            if (_deathPresenter != null)
            {
                _deathPresenter.Destroy();
            }

            if (creationSceneExists)
            {
                _legacyScreenController.Show(victory: false);
            }   
            else
            {
                _legacyScreenController.CreationScene(victory: false);
            }
        }

        /// <summary>
        /// Destroys the panel and raises ReturningToTitleScreen before unloading scenes and loading
        /// the title scene. InDeathScreen is cleared last; the returning flag is left true here.
        /// </summary>
        private void ReturnToTitleScreen()
        {
            _deathPresenter.Destroy();
            _gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);

            UnloadScenes();

            SceneManager.LoadSceneAsync(TITLE_SCREEN, LoadSceneMode.Additive);
            _gameState.InDeathScreen = false;
        }

        /// <summary>
        /// Resume route: everything except "UI" is unloaded first, then the latest save is
        /// restored.
        /// </summary>
        private void PrepareToContinue()
        {
            UnloadScenes();
            ContinueFromLastSave();
        }

        /// <summary>
        /// The game is unpaused and the reactive properties reset before the save loads.
        /// TitleScreen is true around LoadMostRecentSave and the INIT_GAME load request, then false
        /// again. AwaitingChoices is cleared on the character that was just loaded.
        /// </summary>
        private void ContinueFromLastSave()
        {
            _gameState.GamePaused.SetValueAndForceNotify(false);
            _deathPresenter.Destroy();
            _gameState.InDeathScreen = false;
            _gameState.InitGameStateReactiveProperties();
            _gameState.TitleScreen = true;
            _characterService.LoadMostRecentSave();
            SceneManager.LoadSceneAsync(INIT_GAME, LoadSceneMode.Additive);
            _gameState.TitleScreen = false;
            _characterService.CurrentCharacter.AwaitingChoices = false;
        }
        
        /// <summary>
        /// Uses the same filter as CreationScene. Every loaded scene except "UI" is collected first
        /// and unloaded afterwards, rather than while iterating by index over GetSceneAt.
        /// </summary>
        private void UnloadScenes()
        {
            var numberOfScenes = SceneManager.sceneCount;
            List<Scene> sceneList = new List<Scene>();
            for (var i = 0; i < numberOfScenes; i++)
            {
                var curScene = SceneManager.GetSceneAt(i);

                if (curScene.name != "UI")
                {
                    sceneList.Add(curScene);
                }
            }

            foreach (var scene in sceneList)
            {
                SceneManager.UnloadSceneAsync(scene);
            }
        }

        private void Disabled()
        {
            Debug.Log("It shouldn't be possible to click this.");
        }
    }
}
