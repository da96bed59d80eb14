/*
 * Drives the game's title screen: it builds the main menu buttons, routes their clicks to the
 * continue, new game, load game, options, credits and quit flows, and tears the menu down when
 * play begins. InitTitleScreen must run first, because it creates the title presenter, the button
 * list and the save snippet list that every later flow reads. Loading and new-game work is
 * deferred through the title screen script's LoadRepos, and the folder of the save being loaded is
 * kept in _lineageFolder between the version check, the optional world regeneration and the final
 * load. Reactive subscriptions go into two lists, and DestroyTitleScreen disposes both of them
 * before the next scene takes over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Enums;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using Steamworks;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// Stores every collaborator it is given, so the class holds no work of its own until
    /// InitTitleScreen is called.
    /// </summary>
    public class TitleScreenController : Controller, ITitleScreenController
    {
        #region Fields + Constructors
        private readonly IPresenterFactory<IDifficultyMenuPresenter> _difficultyMenuPresenterFactory;
        private readonly IPresenterFactory<ITitleMenuPresenter> _titleScreenPresenterFactory;
        private readonly IPresenterFactory<IVerticalScrollViewPresenter> _scrollViewPresenterFactory;
        private readonly IPresenterFactory<ISaveGamePresenter> _saveGameViewPresenterFactory;
        private readonly IOptionsMenuController _optionsMenu;
        private readonly ICreditsController _credits;
        private readonly IPresenterFactory<ITitlescreenButtonPresenter> _titleButtonPresenterFactory;
        private readonly IPresenterFactory<INewGamePresenter> _newGamePresenter;
        private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        private readonly ICharacterService _characterService;
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        private readonly IConfiguration _config;
        private readonly ICharacterRepository _characterRepo;
        private readonly IGameState _gameState;
        private readonly IMusicService _musicService;
        private readonly ISFXService _sfxService;
        private readonly IPreferencesService _preferencesService;
        private readonly IPlayerInput _playerInput;
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IJsonSerializer _jsonSerializer;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IAchievementService _achievementService;

        public TitleScreenController(IPresenterFactory<IDifficultyMenuPresenter> difficultyMenuPresenterFactory,
                                               IPresenterFactory<ITitleMenuPresenter> titleScreenPresenterFactory,
                                               IPresenterFactory<ITitlescreenButtonPresenter> titleScreenButtonPresenterFactory,
                                               ICharacterService characterService, IConfiguration config, IGameState gameState,
                                               IPresenterFactory<IVerticalScrollViewPresenter> scrollViewPresenterFactory,
                                               IPresenterFactory<ISaveGamePresenter> saveGamePresenterFactory,
                                               IOptionsMenuController optionsMenu,
                                               ICreditsController credits,
                                               ICharacterRepository characterRepo,
                                               IMusicService musicService, ISFXService sfxService,
                                               IPreferencesService preferencesService,
                                               IPresenterFactory<INewGamePresenter> newGamePresenter,
                                               IPresenterFactory<IMenuButtonPresenter> buttonFactory,
                                               ICharacterCreationController characterCreation,
                                               IPlayerInput playerInput,
                                               IRuntimeInputHandler runtimeInputHandler,
                                               IJsonSerializer jsonSerializer,
                                               IGamepadNavService gamepadNavService,
                                               IWellKnownQualityProvider wellKnownQualityProvider,
                                               IAchievementService achievementService)
        {
            _difficultyMenuPresenterFactory = difficultyMenuPresenterFactory;
            _titleScreenPresenterFactory = titleScreenPresenterFactory;
            _titleButtonPresenterFactory = titleScreenButtonPresenterFactory;
            _scrollViewPresenterFactory = scrollViewPresenterFactory;
            _saveGameViewPresenterFactory = saveGamePresenterFactory;
            _newGamePresenter = newGamePresenter;
            _buttonFactory = buttonFactory;
            _optionsMenu = optionsMenu;
            _credits = credits;
            _characterService = characterService;
            _config = config;
            _characterRepo = characterRepo;
            _gameState = gameState;
            // Starts empty; Continue and LoadChosenGame set it before CheckSave reads it.
            _lineageFolder = String.Empty;
            _musicService = musicService;
            _sfxService = sfxService;
            _preferencesService = preferencesService;
            _characterCreationController = characterCreation;
            _playerInput = playerInput;
            _runtimeInputHandler = runtimeInputHandler;
            _jsonSerializer = jsonSerializer;
            _gamepadNavService = gamepadNavService;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _achievementService = achievementService;
            // No advert is held at first, so NewAdvertExists returns false until StoreNewAdvert is
            // called.
            NewAdvertImage = null;
            NewAdvertUrl = String.Empty;
            // Holds the credits input subscriptions made in InitTitleScreen; DestroyTitleScreen
            // disposes them and replaces the list.
            _creditsExit = new List<IDisposable>();
        }

        #endregion

        #region Fields

        private ITitleMenuPresenter _titlePresenter;
        private IVerticalScrollViewPresenter _scrollViewPresenter;
        /// <summary>
        /// The snippets shown on the load screen, one row each; ReturnFromLoadGameScreen reloads
        /// them from the repository so deleted saves disappear.
        /// </summary>
        private List<SaveFileSnippet> _saveSnippets;
        private List<ITitlescreenButtonPresenter> _titleLoadAndContinueButtons;
        private ICharacterCreationController _characterCreationController;
        private TitleScreen _titleScreenScript;
        /// <summary>
        /// Folder name of the save being continued or loaded, shared by CheckSave, Regenerate and
        /// LoadChosenGameAfterRepoLoad.
        /// </summary>
        private string _lineageFolder;
        /// <summary>
        /// Scene loaded additively by MoveToNextScene to start play.
        /// </summary>
        private const string INIT_GAME = "Init Game";
        private const int MAX_SAVE_EXAMPLES = 5;
        private INewGamePresenter _namePres;
        /// <summary>
        /// Non-UI scenes captured before a new game starts; they are unloaded once character
        /// creation or the new game takes over.
        /// </summary>
        private List<Scene> _allScenes;
        private SkylessCharacter _legacyCharacter;
        private bool _legacyMode;
        private IDeathInterstitialController _deathController;
        private List<IDisposable> _creditsExit;
        /// <summary>
        /// True only while credits are on screen, which gates the exit and speed handlers wired in
        /// InitTitleScreen.
        /// </summary>
        private bool _creditsOpen;
        /// <summary>
        /// Set when the Continue button becomes the default focus; CreateNewGameButton and Show
        /// read it to pick which button gets focus.
        /// </summary>
        private bool _continueSelected;
        private ITitlescreenButtonPresenter _continueBtn;
        private ITitlescreenButtonPresenter _newGameBtn;
        private IMenuButtonPresenter _newGameBackBtn;
        private IGamepadNavInfoPresenter _navButton;
        /// <summary>
        /// Ensures only the first Load button built on the load screen is given initial focus.
        /// </summary>
        private bool _firstLoadGameOption;
        private IMenuButtonPresenter _returnBtn;
        private List<IMenuButtonPresenter> _loadGameButtons;
        private List<IMenuButtonPresenter> _deleteLoadButtons;
        /// <summary>
        /// The action CheckSave was asked to run, kept so Regenerate can run it after rebuilding
        /// the world.
        /// </summary>
        private Action _alertAction;
        /// <summary>
        /// Gamepad state subscriptions made by the menus; DestroyTitleScreen disposes them all.
        /// </summary>
        private IList<IDisposable> _disposables = new List<IDisposable>();

        #endregion

        #region ITitleController

        /// <summary>
        /// Steps run in order: credits input subscriptions, flag resets, removal of buttons from a
        /// previous run, preference setup, clearing the current character, then presenter and
        /// buttons. Continue is built before New Game because CreateNewGameButton reads the
        /// _continueSelected flag that CreateContinueButton sets. Returns null in every case.
        /// </summary>
        public Action InitTitleScreen(List<SaveFileSnippet> snippets, TitleScreen titleScreenScript)
        {
            // Pause and UICancel always close open credits, while Fire1 closes them only when the
            // gamepad is not active.
            _creditsExit.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Pause || (x.Option == ControlOption.Fire1 && !_gameState.GamepadActive.Value) || x.Option == ControlOption.UICancel).Subscribe(_ => ExitCreditsIfOpen()));
           _preferencesService.ParallaxEnabled = true;
            // Holding UISelect speeds credits up and releasing it restores normal speed; both do
            // nothing unless credits are open.
            _creditsExit.Add(_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UISelect).Subscribe(_ => SpeedupCreditsIfOpen()));
            _creditsExit.Add(_playerInput.WhenKeyUp.Where(x => x.Option == ControlOption.UISelect).Subscribe(_ => SlowdownCreditsIfOpen()));
            _creditsOpen = false;
            _gameState.ViewingCredits = false;
            _continueSelected = false;
            _runtimeInputHandler.SetupBinding(_playerInput, Director);

            // A second call to InitTitleScreen removes the Continue and New Game buttons left by
            // the first one.
            if (_continueBtn != null)
            {
                _continueBtn.Destroy();
            }

            if (_newGameBtn != null)
            {
                _newGameBtn.Destroy();
            }

            _titleLoadAndContinueButtons = new List<ITitlescreenButtonPresenter>();
            _titleScreenScript = titleScreenScript;
            SetupPlayerPrefs();

            // Drops any character still loaded, so returning here from play starts with no current
            // character.
            if (_characterService.CurrentCharacter != null)
            {
                    _characterService.SetCurrentCharacter(null);
            }

            _saveSnippets = new List<SaveFileSnippet>();
            _saveSnippets = snippets;
            // The title presenter is created on the HUD and shows the configured game version.
            _titlePresenter = _titleScreenPresenterFactory.Create(Director.HUD, string.Empty);
            _titlePresenter.Initialise(_config.GameVersion);
            CreateContinueButton();
            CreateNewGameButton();
            CreateLoadGameButton();
            CreateOptionsButton();
            CreateCreditsButton();
            CreateQuitButton();

            _gamepadNavService.CreateGamepadNavInfo(_titlePresenter.ButtonContainerObject.gameObject.transform, false, false, false, false, false, false, false, true);
           
            _lineageFolder = String.Empty;
            Director.ToggleArrowIcons(_gameState.GamepadActive.Value);
            // Passes one callback that shows the arrow icons and one that hides them, keeping the
            // icons in step with gamepad use after the initial toggle above.
            _gameState.GamepadActive.BindTriggers(() => { Director.ToggleArrowIcons(true); },
                           () => { Director.ToggleArrowIcons(false); });
            return null;
        }

        /// <summary>
        /// Hides credits and clears both credits flags, so a later key press does nothing.
        /// </summary>
        private void ExitCreditsIfOpen()
        {
            if (_creditsOpen)
            {
                _credits.Hide();
                _creditsOpen = false;
                _gameState.ViewingCredits = false;
            }
        }

        private void SpeedupCreditsIfOpen()
        {
            if (_creditsOpen)
            {
                _credits.Speedup(true);
            }
        }

        private void SlowdownCreditsIfOpen()
        {
            if (_creditsOpen)
            {
                _credits.Speedup(false);
            }
        }

        #endregion

        #region Adverts
        /// <summary>
        /// An advert counts as present only when an image is stored; the URL is not checked.
        /// </summary>
        public bool NewAdvertExists()
        {
            return NewAdvertImage != null;
        }

        public void StoreNewAdvert(Sprite image, string url)
        {
            NewAdvertImage = image;
            NewAdvertUrl = url;
        }

        public Sprite ReturnNewAdvertsImage()
        {
            return NewAdvertImage;
        }

        public string ReturnNewAdvertsUrl()
        {
            return NewAdvertUrl;
        }
        #endregion
        public Sprite NewAdvertImage;
        public string NewAdvertUrl;

        /// <summary>
        /// Must be called before a loaded character awaiting choices reaches PresentDeathChoice,
        /// which calls this controller's CreationScene.
        /// </summary>
        public void StoreDeathControllerReference(IDeathInterstitialController deathController)
        {
            _deathController = deathController;
        }
        #region Setup

        /// <summary>
        /// Applies the stored volumes to music and sound effects, turns music looping on only when
        /// MusicLoop equals 1, then lets the preferences service finish its own setup.
        /// </summary>
        private void SetupPlayerPrefs()
        {
            _musicService.SetVolume(_preferencesService.MusicVol);
            _musicService.ToggleLoop(_preferencesService.MusicLoop == 1);
            _sfxService.SetVolume(_preferencesService.SFXVol);
            _sfxService.SetAndSaveEnviromentVolume(_preferencesService.EnviromentVol);
            _preferencesService.SetupPreferences();
        }
        #endregion
        #region Buttons
        /// <summary>
        /// Continue stays disabled unless at least one save folder exists and the most recent save
        /// passes CheckSaveIsSurvivalOnward. If the snippet for that folder cannot be read, a
        /// warning is logged and the flag stays false, so the button is disabled. When enabled, it
        /// becomes the first selected item and regains focus whenever the gamepad becomes active.
        /// </summary>
        private void CreateContinueButton()
        {
            var continueButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            // The click only hands Continue to LoadRepos, so the save is read after the
            // repositories have loaded.
            continueButton.WhenClickButton.Subscribe(x => { LoadRepos(Continue); });
            continueButton.WhenSelectButton.Subscribe(x => { _titlePresenter.MoveHighlighter(continueButton.Trans); });
            continueButton.ButtonText = "Continue";
            _continueBtn = continueButton;

            var GoToNewSurvivalMode = true;

            var saveFilesExist = _characterRepo.SaveFolderCount() > 0;

            if (saveFilesExist)
            {
                GoToNewSurvivalMode = false;
                var recentSave = _characterRepo.GetMostRecentSaveName();
                var snippetInfo = _characterRepo.ReturnSnippet(recentSave);

                if (snippetInfo == null)
                {
                    Debug.Log("Warning couldn't fetch snippet from folder: " + recentSave);
                }
                else
                {
                    GoToNewSurvivalMode = CheckSaveIsSurvivalOnward(snippetInfo.GameVersion);
                }
            }

            if (!saveFilesExist || !GoToNewSurvivalMode)
            {
                continueButton.SetInteractable(false);
            }
            else
            {
                _continueSelected = true;
                _runtimeInputHandler.SetFirstSelected(continueButton.Trans.gameObject);
                _titlePresenter.SetupFirstMenuItem(continueButton.Trans.gameObject);
                _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => { SetContinueAsFirstSelectable(); }));
            }
                   
            _titleLoadAndContinueButtons.Add(continueButton);
          
        }

        /// <summary>
        /// Only refocuses while the title screen flag is set and the Continue button still has a
        /// transform.
        /// </summary>
        private void SetContinueAsFirstSelectable()
        {

            if (_gameState.TitleScreen && (_continueBtn.Trans != null))
            {
                _runtimeInputHandler.SetFirstSelected(_continueBtn.Trans.gameObject);
            }

        }

        /// <summary>
        /// New Game takes the initial focus and the highlighter only when Continue did not claim
        /// them.
        /// </summary>
        private void CreateNewGameButton()
        {
            var newGameButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            // The new game menu is built inside a medium crossfade instead of appearing at once.
            newGameButton.WhenClickButton.Subscribe(x => Director.Crossfade(FadeTimes.Medium, CreateNewGameFromTitleScreen));
            newGameButton.WhenSelectButton.Subscribe(x => { _titlePresenter.MoveHighlighter(newGameButton.Trans); });
            newGameButton.ButtonText = "New Game";
            _newGameBtn = newGameButton;
       

            if (!_continueSelected)
            {
                _runtimeInputHandler.SetFirstSelected(newGameButton.Trans.gameObject);
                _titlePresenter.MoveHighlighter(_newGameBtn.Trans);
                _titlePresenter.SetupFirstMenuItem(newGameButton.Trans.gameObject);
                _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => { SetNewGameAsFirstSelectable(); }));
            }
      
        }

        private void SetNewGameAsFirstSelectable()
        {
            _runtimeInputHandler.SetFirstSelected(_newGameBtn.Trans.gameObject);
        }

        /// <summary>
        /// Runs after LoadRepos for a character coming from the legacy screen: it removes the name
        /// presenter, fades the atmosphere over one second, loads CharacterCreation additively and
        /// unloads the scenes captured in CreateNewGameModeFromLeg. NewGame is passed to character
        /// creation as the action to run when it is done. Clearing _newGameBtn stops
        /// SetNewGameBackButtonActivity from acting afterwards.
        /// </summary>
        private void CharacterCreationFromLeg()
        {
            if (_namePres != null)
            {
                _namePres.Destroy();
            }

            _sfxService.StopAtmosphere(1f);
            SceneManager.LoadSceneAsync("CharacterCreation", LoadSceneMode.Additive);
            _allScenes.ForEach(x => { SceneManager.UnloadSceneAsync(x); });

            _characterCreationController.Initialise(_legacyCharacter, NewGame, _legacyMode, null);

            _newGameBtn = null;
        }

        /// <summary>
        /// Load Game is disabled when the repository reports no save folders, and it is kept in the
        /// list Show disables once every save is deleted.
        /// </summary>
        private void CreateLoadGameButton()
        {
            var loadGameButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            loadGameButton.WhenClickButton.Subscribe(x => { LoadGame(); });
            loadGameButton.WhenSelectButton.Subscribe(x => { _titlePresenter.MoveHighlighter(loadGameButton.Trans); });
            loadGameButton.ButtonText = "Load Game";

            if (_characterRepo.SaveFolderCount() <= 0)
            {
                loadGameButton.SetInteractable(false);
            }

            _titleLoadAndContinueButtons.Add(loadGameButton);
        }
        private void CreateOptionsButton()
        {
            var optionsButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            optionsButton.WhenClickButton.Subscribe(x => { GoToOptionsMenu(); });
            optionsButton.WhenSelectButton.Subscribe(x => { _titlePresenter.MoveHighlighter(optionsButton.Trans); });
            optionsButton.ButtonText = "Options";

        }

        private void CreateCreditsButton()
        {
            var creditsButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            creditsButton.WhenClickButton.Subscribe(x => { GoToCredits(); });
            creditsButton.WhenSelectButton.Subscribe(x => { _titlePresenter.MoveHighlighter(creditsButton.Trans); });
            creditsButton.ButtonText = "Credits";
        }

        private void CreateQuitButton()
        {
            var quitButton = _titleButtonPresenterFactory.Create(_titlePresenter.ButtonContainerObject);
            quitButton.WhenClickButton.Subscribe(x => { QuitApplication(); });
            quitButton.WhenSelectButton.Subscribe(x => { _titlePresenter.MoveHighlighter(quitButton.Trans); });
            quitButton.ButtonText = "Exit to Desktop";
        }

        /// <summary>
        /// Builds the load screen's Return button in the scroll view footer and registers
        /// ReturnFromLoadGameScreen as the back action. Both gamepad transitions call
        /// ToggleReturnButton, so the button is shown only while the gamepad is inactive and the
        /// back action covers gamepad use.
        /// </summary>
        private void CreateReturnButton()
        {
            _returnBtn = _buttonFactory.Create(_scrollViewPresenter.FooterObject);
            _returnBtn.WhenClickButton.Subscribe(x => ReturnFromLoadGameScreen());
            _returnBtn.ButtonText = "Return to menu";

            _gamepadNavService.CreateGamepadNavInfo(_scrollViewPresenter.FooterObject.transform, true, false, false, true, false, true, false, false);
       
            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => { ToggleReturnButton(); }));

           _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => { ToggleReturnButton(); }));

            _runtimeInputHandler.SetBackAction(ReturnFromLoadGameScreen);
        }

        /// <summary>
        /// Returns null in every case; the return value is never used by its callers.
        /// </summary>
        private Action ToggleReturnButton()
        {
            if (!_returnBtn.Equals(null))
            {
                _returnBtn.SetActive(!_gameState.GamepadActive.Value);
            }

            return null;
        }

        /// <summary>
        /// Each save row gets a Load button and a Delete button. Load is wired only for compatible
        /// saves; others get a disabled Load button, while Delete is always offered behind a Yes/No
        /// confirmation.
        /// </summary>
        private void CreateSnippetButtons(ISaveGamePresenter newSnippetObject, string folderName, bool compatible)
        {
            var loadButton = _buttonFactory.Create(newSnippetObject.ControlsObject);
      
            if (compatible)
            {
                loadButton.WhenClickButton.Subscribe(x => { LoadRepos(() => { LoadChosenGame(folderName); }); });
            }
            else
            {
                loadButton.SetButtonInteractable(false);
            }

            loadButton.ButtonText = "Load";

            var deleteButton = _buttonFactory.Create(newSnippetObject.ControlsObject);
            deleteButton.WhenClickButton.Subscribe(x => Alerter.WithTwoButtons("Delete Save File", "Are you sure that you want to permanently delete this save file?",
               "Yes", () => { DeleteChosenGame(newSnippetObject, folderName, loadButton); }, "No", false));
            deleteButton.ButtonText = "Delete";

            // Only the first Load button built after LoadGame resets the flag gets initial focus.
            if (!_firstLoadGameOption)
            {
                _runtimeInputHandler.SetFirstSelected(loadButton.Button.gameObject);
                _firstLoadGameOption = true;
            }

            // Unity's Navigation is a struct, so it is copied, changed and assigned back; changing
            // the copy alone would leave the button unchanged.
            var loadNavigation = loadButton.Button.navigation;
            loadNavigation.mode = UnityEngine.UI.Navigation.Mode.Vertical;
            loadButton.Button.navigation = loadNavigation;

            var deleteNavigation = deleteButton.Button.navigation;
            deleteNavigation.mode = UnityEngine.UI.Navigation.Mode.Vertical;
            deleteButton.Button.navigation = deleteNavigation;

            _loadGameButtons.Add(loadButton);
            _deleteLoadButtons.Add(loadButton);
            _deleteLoadButtons.Add(deleteButton);

        }

        #endregion
        #region Navigation
        /// <summary>
        /// Hands the callback to the title screen script's LoadRepos, which every load and new-game
        /// path goes through before it reads save data.
        /// </summary>
        private void LoadRepos(Action actionOnLoad)
        {
            _titleScreenScript.LoadRepos(actionOnLoad);
        }
        /// <summary>
        /// Picks the most recent save folder before CheckSave, because CheckSave reads the snippet
        /// for _lineageFolder.
        /// </summary>
        private void Continue()
        {
            _musicService.StopMusic(FadeTimes.Slow);
            _sfxService.ChangeSnapshot(SnapshotType.DipEnvironment);
            _musicService.ResetTimer();
            _lineageFolder = _characterRepo.GetMostRecentSaveName();
            CheckSave(ContinueAction);
        }

        /// <summary>
        /// A non-legacy character that is still awaiting choices is sent to the death choice scene;
        /// any other character goes straight into play.
        /// </summary>
        private void ContinueAction()
        {
            _characterService.LoadMostRecentSave();

            if (!_characterService.CurrentCharacter.LegacyMode && _characterService.CurrentCharacter.AwaitingChoices)
            {
                PresentDeathChoice();
            }
            else
            {
                MoveToNextScene();
            }
        }

        /// <summary>
        /// The Init Game scene is loaded only when the crossfade callback runs, while the title
        /// flag is cleared and the menu destroyed at once.
        /// </summary>
        private void MoveToNextScene()
        {
            Director.Crossfade(FadeTimes.Slow, () => { SceneManager.LoadSceneAsync(INIT_GAME, LoadSceneMode.Additive); });

            _gameState.TitleScreen = false;
    
            DestroyTitleScreen();
        }

        /// <summary>
        /// Saves the current character and then moves into play. Character creation and
        /// FadeToNewGame both use this as their final step.
        /// </summary>
        public void NewGame()
        {
            _characterService.Save(true);
            MoveToNextScene();          
        }

        /// <summary>
        /// Passes Show as the return callback, so closing the options menu brings the title menu
        /// back.
        /// </summary>
        private void GoToOptionsMenu()
        {
            Hide();
            _optionsMenu.Show(Show);
        }
      
        /// <summary>
        /// Sets both credits flags so the input handlers from InitTitleScreen can close or speed up
        /// the credits.
        /// </summary>
        private void GoToCredits()
        {
            Hide();
            _credits.Show(Show);
            _creditsOpen = true;
            _gameState.ViewingCredits = true;
        }

        private void CreateNewGameFromTitleScreen()
        {
            _legacyCharacter = null;
            GoToCreateNewGame();
        }

        /// <summary>
        /// Keeps the legacy character for CharacterCreationFromLeg, which reads it once LoadRepos
        /// has finished.
        /// </summary>
        public void CreateNewGameFromLegacyScreen(SkylessCharacter legacyCharacter)
        {
            _legacyMode = legacyCharacter.LegacyMode;
            _legacyCharacter = legacyCharacter;
            CreateNewGameModeFromLeg(true);
        }

        /// <summary>
        /// Builds the new game screen: a Legacy campaign button and a Merciful campaign button side
        /// by side, with a Back button under both. The back action and the Back button both return
        /// to the title menu. The Back button is hidden while a gamepad is active, and explicit
        /// navigation links the two campaign buttons left and right and sends down to Back and up
        /// from Back to Legacy.
        /// </summary>
        public void GoToCreateNewGame()
        {
            _legacyMode = false;
            Hide();

            var namePres = _newGamePresenter.Create(Director.TitleScreen, string.Empty);
            namePres.Initialise("Begin a new game", "If you die, you can only continue with a new captain.",
                "If you die, you can reload or continue with a new captain.", "- OR -");
            _namePres = namePres;

            _newGameBackBtn = _buttonFactory.Create(_namePres.FooterObject);
            _newGameBackBtn.WhenClickButton.Subscribe(x => Director.Crossfade(FadeTimes.Medium, ReturnFromNewGame));
            _newGameBackBtn.ButtonText = "Back";
            SetNewGameBackButtonActivity();

            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => { SetNewGameBackButtonActivity(); }));

            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => { SetNewGameBackButtonActivity(); }));

            _runtimeInputHandler.SetBackAction(ReturnFromNewGame);

            var tutButton = _buttonFactory.Create(_namePres.LegacyButtonContainer);
            // Legacy campaign passes true and Merciful campaign passes false, which becomes the
            // legacy flag of the new save.
            tutButton.WhenClickButton.Subscribe(x => CreateTutorialNewGame(true));               
           
            tutButton.ButtonText = "Legacy campaign";

            var newButton = _buttonFactory.Create(_namePres.MercifulButtonContainer);
            newButton.WhenClickButton.Subscribe(x => CreateTutorialNewGame(false));
            newButton.ButtonText = "Merciful campaign";
            
            _runtimeInputHandler.SetFirstSelected(tutButton.Trans.gameObject);
       
            var tutNavigation = tutButton.Button.navigation;
            tutNavigation.mode = UnityEngine.UI.Navigation.Mode.Explicit;
            tutNavigation.selectOnRight = newButton.Button;
            tutNavigation.selectOnDown = _newGameBackBtn.Button;

            tutButton.Button.navigation = tutNavigation;

            var newNavigation = newButton.Button.navigation;
            newNavigation.mode = UnityEngine.UI.Navigation.Mode.Explicit;
            newNavigation.selectOnLeft = tutButton.Button;
            newNavigation.selectOnDown = _newGameBackBtn.Button;
            newButton.Button.navigation = newNavigation;

            var backNavigation = _newGameBackBtn.Button.navigation;
            backNavigation.mode = UnityEngine.UI.Navigation.Mode.Explicit;
            backNavigation.selectOnUp = tutButton.Button;
            _newGameBackBtn.Button.navigation = backNavigation;

            _gamepadNavService.CreateGamepadNavInfo(_namePres.FooterObject.gameObject.transform, false, false, true, true, false, true, false, false);


        }

        /// <summary>
        /// Acts only while the title screen flag is set and _newGameBtn is not null; the Back
        /// button is hidden whenever the gamepad is active.
        /// </summary>
        private void SetNewGameBackButtonActivity()
        {
            if (_gameState.TitleScreen && _newGameBtn != null)
            {
                _newGameBackBtn.Trans.gameObject.SetActive(!_gameState.GamepadActive.Value);
            }
        }

     

        /// <summary>
        /// Records every loaded scene except the one named UI, so CharacterCreationFromLeg can
        /// unload them after loading character creation.
        /// </summary>
        private void CreateNewGameModeFromLeg(bool legacy)
        {
            _legacyMode = legacy;
            _allScenes = new List<Scene>();

            for (var i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name != "UI")
                {
                    _allScenes.Add(scene);
                }
            }

            LoadRepos(() => { CharacterCreationFromLeg(); });
        }
    
        #region GoToCreate
    
        /// <summary>
        /// Fades music and dips the environment, records every non-UI scene for FadeToNewGame to
        /// unload, then defers EnterTutorialGame until LoadRepos has run.
        /// </summary>
        private void CreateTutorialNewGame(bool legacy)
        {
            _musicService.StopMusic(FadeTimes.Slow);
            _sfxService.ChangeSnapshot(SnapshotType.DipEnvironment);

            _legacyMode = legacy;
            _allScenes = new List<Scene>();

            for (var i = 0; i < SceneManager.sceneCount; i++)
            {
                var scene = SceneManager.GetSceneAt(i);
                if (scene.name != "UI")
                {
                    _allScenes.Add(scene);
                }
            }

            LoadRepos(() => { EnterTutorialGame(legacy); });
        }        
        
        /// <summary>
        /// Creates a new save with the chosen legacy flag, then opens the difficulty menu for that
        /// character, passing FadeToNewGame and ReturnFromNewGame as its two callbacks.
        /// </summary>
        private void EnterTutorialGame(bool legacy)
        {
            if (_namePres != null)
            {
                _namePres.Destroy();
            }

            _characterService.CreateNewSave(string.Empty, legacy, String.Empty, true);

            
            var difficultyPres = _difficultyMenuPresenterFactory.Create(Director.TitleScreen, string.Empty);
            difficultyPres.Init(true, FadeToNewGame, ReturnFromNewGame, _characterService.CurrentCharacter);
            
        }

        /// <summary>
        /// Music fades over three seconds and the atmosphere over one before the captured scenes
        /// are unloaded; NewGame runs only after the slow fade to black.
        /// </summary>
        private void FadeToNewGame()
        {
            _musicService.StopMusic(3f);
            _sfxService.StopAtmosphere(1f);
            _sfxService.ChangeSnapshot(SnapshotType.DipEnvironment);
            _allScenes.ForEach(x => { SceneManager.UnloadSceneAsync(x); });
            Director.FadeToBlack(FadeTimes.Slow, NewGame);
        }

        private void NewGameDelay()
        {
            Observable.FromCoroutine(() => DelayTimer(), false).Subscribe();
        }

        /// <summary>
        /// Starts the new game, waits the fast fade time, then plays a medium crossfade with an
        /// empty callback.
        /// </summary>
        IEnumerator DelayTimer()
        {
            NewGame();
            yield return  new WaitForSeconds(FadeTimes.Fast); 
            Director.Crossfade(FadeTimes.Medium, () => { });
        }
      
        /// <summary>
        /// Destroys the new game presenter and shows the title menu again.
        /// </summary>
        private void ReturnFromNewGame()
        {
            _namePres.Destroy();
            Show();
        }

        #endregion

        /// <summary>
        /// Hides the title menu and builds a fresh scroll view. It resets the first-focus flag and
        /// the button lists before adding one row for each stored snippet, then hands the Load and
        /// Delete buttons to the scroll view.
        /// </summary>
        private void LoadGame()
        {
            Hide();
            _scrollViewPresenter = _scrollViewPresenterFactory.Create(Director.TitleScreen, string.Empty);
            _firstLoadGameOption = false;
            CreateReturnButton();
            _loadGameButtons = new List<IMenuButtonPresenter>();
            _deleteLoadButtons = new List<IMenuButtonPresenter>();
            _saveSnippets.ForEach(x => SetupSnippet(x));
            _scrollViewPresenter.StorePanel(_deleteLoadButtons);
        }

        /// <summary>
        /// Sets the chosen folder before CheckSave, because CheckSave and the later load both read
        /// _lineageFolder.
        /// </summary>
        private void LoadChosenGame(string lineageFolder)
        {
            _musicService.StopMusic(FadeTimes.Slow);
            _sfxService.ChangeSnapshot(SnapshotType.DipEnvironment);
            _musicService.ResetTimer();
            _lineageFolder = lineageFolder;
            CheckSave(FadeAndLoad);
        }

        private void FadeAndLoad()
        {
            Director.Crossfade(FadeTimes.Slow, LoadChosenGameAfterRepoLoad);
        }

        /// <summary>
        /// Reads the save's version from its snippet and splits it on dots. Saves with fewer than
        /// three parts skip every check and run the action at once. A matching branch shows an
        /// alert and returns, and from then on the action runs only if an alert button passes it. A
        /// part that is not a number makes int.Parse throw.
        /// </summary>
        private void CheckSave(Action action)
        {
            _alertAction = action;
            var snippet = _characterRepo.ReturnSnippet(_lineageFolder);
            var versionString = snippet.GameVersion;
            var versionSplit = versionString.Split(new[] { '.' });

            if (versionSplit.Length >= 3)
            {   

                // This condition equals the one in CheckSaveIsSurvivalOnward. For version 1.1.5 it
                // matches and only a Close alert appears, so the action does not run.
                if (int.Parse(versionSplit[2]) <= 5 && int.Parse(versionSplit[1]) <= 1 && int.Parse(versionSplit[0]) <= 1)
                {
                    Alerter.Basic(
                    "Welcome to our updated procedural generation system! You can load from any existing save game, but please note that your map will now have regenerated, and you've been moved to the New Winchester starting area.",
                    "Close");
                    return;
                }

                if (int.Parse(versionSplit[2]) <= 3 && int.Parse(versionSplit[1]) <= 0 && int.Parse(versionSplit[0]) <= 1)
                {
                    Alerter.WithTwoButtons(String.Empty,
                        "Welcome to our updated procedural generation system! You can load from any existing save game, but please note that your map will now have regenerated, and you've been moved to the New Winchester starting area.",
                        "Ok", Regenerate, "Close",
                        false);
                    return;
                }

                if (int.Parse(versionSplit[2]) <= 4 && int.Parse(versionSplit[1]) <= 1 && int.Parse(versionSplit[0]) <= 1)
                {
                    Alerter.WithTwoButtons(String.Empty,
                    "Welcome to the updated Reach region! Loading from an existing saved game will preserve your story progress, but be warned that your map of the region will be blank. As its contents have moved around, you'll need to re-explore it.", "Ok", action, "Close",
                    false);
                    return;
                }

                // Only saves with four or more parts reach this check; they are compared as
                // System.Version values against 1.2.1.0.
                if (versionSplit.Length >= 4 && !VersionMatchesOrExceeds("1.2.1.0", int.Parse(versionSplit[0]) + "." + int.Parse(versionSplit[1]) + "." + int.Parse(versionSplit[2]) + "." + int.Parse(versionSplit[1])))
                {
                    Alerter.WithTwoButtons(String.Empty,
                    "Welcome to the updated Albion region! Loading from an existing saved game will preserve your story progress, but be warned that your map of the region will be blank. As its contents have moved around, you'll need to re-explore it.", "Ok", action, "Close",
                    false);
                    return;
                }
  
            }

            action();
            
        }

        private bool VersionMatchesOrExceeds(string versionToMeet, string currentVersion)
        {
            string version1 = versionToMeet;
            string version2 = currentVersion;

            Version testVersion1 = new Version(version1);
            Version testVersion2 = new Version(version2);

            int result = testVersion1.CompareTo(testVersion2);

            if (result > 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Each of the first three parts is compared on its own. For example, 1.1.5 gives false
        /// because 1, 1 and 5 are all within the limits, while 1.1.6 and 1.2.0 give true; strings
        /// with fewer than three parts give true.
        /// </summary>
        private bool CheckSaveIsSurvivalOnward(string gameVersion)
        {
            var versionSplit = gameVersion.Split(new[] { '.' });

            if (versionSplit.Length >= 3 && int.Parse(versionSplit[2]) <= 5 && int.Parse(versionSplit[1]) <= 1 && int.Parse(versionSplit[0]) <= 1)
                return false;

            return true;
        }

        /// <summary>
        /// Rebuilds the world for the selected folder, then runs the action CheckSave stored.
        /// </summary>
        private void Regenerate()
        {
            _characterRepo.RegenerateWorld(_lineageFolder);
            _alertAction.Invoke();
        }

        /// <summary>
        /// The save is loaded before the scroll view is disposed, and the same awaiting-choices
        /// test as ContinueAction decides between the death choice scene and play.
        /// </summary>
        private void LoadChosenGameAfterRepoLoad()
        {
            _characterService.LoadSave(_lineageFolder, false);
            _scrollViewPresenter.Dispose();

            if (!_characterService.CurrentCharacter.LegacyMode && _characterService.CurrentCharacter.AwaitingChoices)
            {
                PresentDeathChoice();
            }
            else
            {
                MoveToNextScene();
            }
        }

        /// <summary>
        /// Tears down the title menu before handing control to the death interstitial controller.
        /// </summary>
        private void PresentDeathChoice()
        {
            DestroyTitleScreen();
            _gameState.TitleScreen = false;
            _deathController.CreationScene();
        }

        /// <summary>
        /// Deletes by passing a character with only the folder name set, then disposes the row and
        /// makes the scroll view refresh its list.
        /// </summary>
        private void DeleteChosenGame(ISaveGamePresenter newSnippetObject, string lineageFolder, IMenuButtonPresenter loadButton)
        {
            _loadGameButtons.Remove(loadButton);
            _characterRepo.Delete(new SkylessCharacter {LineageFolderName = lineageFolder});
            newSnippetObject.Dispose();
            _scrollViewPresenter.ForceUpdateOfList();
        }

        /// <summary>
        /// Builds one save row. An empty legacy mode string adds a Merciful Mode suffix to the
        /// name, otherwise the stored string is appended as it is. Compatible saves show their
        /// version in italics and the rest show a red bold warning using Unity rich text. The
        /// avatar is set only when the repository returns one, and the method returns null in every
        /// case.
        /// </summary>
        private Action SetupSnippet(SaveFileSnippet x)
        {
            var newSnippetObject = _saveGameViewPresenterFactory.Create(_scrollViewPresenter.ContainerObject);
            var legacyFlag = string.Empty;

            if (string.IsNullOrEmpty(x.LegacyMode))
            {
                legacyFlag = "   (Merciful Mode)";
            }
            else
            {
                legacyFlag = x.LegacyMode;
            }

            var gameVersion = string.Empty;
            var compatible = CheckSaveIsSurvivalOnward(x.GameVersion);

            gameVersion = compatible ? "<i>Game Version: " + x.GameVersion + "</i>" : "<color=\"#C33838\"><b>Incompatible with current version</b></color>";

            newSnippetObject.InitSaveGameProperties((x.Name + legacyFlag),
                x.Location + ", " + x.Region,
                x.SavedOn.ToString(),
                gameVersion);
            
            var avatarPic = _characterRepo.ReturnAvatarImage(x.LineageFolderName);

            if (avatarPic != null)
            {
                newSnippetObject.Image.texture = avatarPic;
            }

            CreateSnippetButtons(newSnippetObject, x.LineageFolderName, compatible);
            return null;
        }

        /// <summary>
        /// Snippets are read again from the repository, so saves deleted on the load screen are
        /// gone when it is next opened.
        /// </summary>
        private void ReturnFromLoadGameScreen()
        {
            _scrollViewPresenter.Dispose();
            _saveSnippets = new List<SaveFileSnippet>();
            _saveSnippets = _characterRepo.EnsurePresenceOfSnippets();
            Show();
        }
        /// <summary>
        /// Shows the title menu again and refocuses the button chosen at setup. If every save was
        /// deleted, Continue and Load Game are disabled.
        /// </summary>
        private void Show()
        {
            _titleScreenScript.AlphaNotesGO.SetActive(true);
            _titlePresenter.Trans.gameObject.SetActive(true);
        
            if (_continueSelected)
            {
                SetContinueAsFirstSelectable();
            }
            else
            {
                SetNewGameAsFirstSelectable();
            }
            
            if (_characterRepo.SaveFolderCount() <= 0)
            {
                _titleLoadAndContinueButtons.ForEach(x => { x.SetInteractable(false); });
            }
  
        }

        /// <summary>
        /// Hides the alpha notes object and the title menu without destroying them, so Show can
        /// restore them.
        /// </summary>
        private void Hide()
        {
            _titleScreenScript.AlphaNotesGO.SetActive(false);
            _titlePresenter.Trans.gameObject.SetActive(false);
        }

        /// <summary>
        /// When Steam is active, stats are stored before the application quits.
        /// </summary>
        private void QuitApplication()
        {
            if (_gameState.SteamActive)
            {
                SteamUserStats.StoreStats();
            }
            else if (_achievementService.GogIsSignedIn())
            {
            }

            Application.Quit();
        }

        /// <summary>
        /// Disposes the gamepad subscriptions and the credits input subscriptions, replacing each
        /// list with an empty one. It destroys whichever of Continue and New Game still exist, then
        /// the title presenter, and clears the presenter reference.
        /// </summary>
        public void DestroyTitleScreen()
        {
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();

            if (_continueBtn != null)
            {
                _continueBtn.Destroy();
            }

            if (_newGameBtn != null)
            {
                _newGameBtn.Destroy();
            }

            if (_titlePresenter != null)
            {
                _titlePresenter.DestroyMenuScreen();
            }

            _titlePresenter = null;
            _creditsExit.ForEach(x => x.Dispose());
            _creditsExit = new List<IDisposable>();
        }

        #endregion
    }
}
