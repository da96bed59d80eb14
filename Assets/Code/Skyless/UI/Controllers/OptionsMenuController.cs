/*
 * Drives a nested options menu. Show builds an overview menu of buttons, and each button hides
 * that overview and builds a submenu (audio sliders, graphics cycler fields, the controls view or
 * tutorial settings) whose back action destroys the submenu and reactivates the overview. Vertical
 * gamepad navigation between buttons is wired by hand through the runtime input handler, whose
 * back action is re-pointed every time the visible menu changes. Rx subscriptions to the pause key
 * and to gamepad-state changes are gathered in _disposables and released by Hide, which also
 * destroys the overview and calls the exit callback. Graphics choices stay pending in cycler
 * fields until ApplyGraphics writes them out.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms;
using System;
using UnityEngine;
using UniRx;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using ModestTree;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// One instance holds a single overview menu at a time; submenus are created and destroyed on
    /// each visit, while the overview is only deactivated and reactivated.
    /// </summary>
    public class OptionsMenuController : Controller, IOptionsMenuController
    {
        readonly IPresenterFactory<IDifficultyMenuPresenter> _DifficultyMenuPresenterFactory;
        readonly IPresenterFactory<ITMPCyclerField> _cyclerFieldPresenterFactory;
        readonly IPresenterFactory<IGamepadNavInfoPresenter> _gamepadNavPresenterFactory;
        readonly IPresenterFactory<IGenericMenu> _menuFactory;
        readonly IPresenterFactory<IControlsPresenter> _controlsFactory;
        readonly IPresenterFactory<ITutorialViewAllPresenter> _tutorialViewAllFactory;
        readonly IPresenterFactory<Presenters.HUD.ITutorialTipPresenter> _tipPresenterFactory;
        readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        readonly IPresenterFactory<ISliderFieldPresenter> _sliderFactory;
        readonly IPresenterFactory<IDropdownField> _dropdownFactory;
        readonly IPresenterFactory<IToggleField> _toggleFactory;
        readonly IRuntimeInputHandler _runtimeInputHandler;
        readonly ICharacterService _characterService;
        readonly ITutorialService _tutorialService;
        readonly IPreferencesService _preferences;
        readonly IMusicService _musicService;
        readonly ISFXService _sfxService;
        readonly Game.Config.IConfiguration _config;
        readonly IGameState _gameState;
        readonly Utilities.Logging.ILogger _logger;
        readonly ICharacterObservable _characterObservable;
        readonly Game.PlayerInput.IPlayerInput _playerInput;
        /// <summary>
        /// _exitCallback is stored by Show and called at the end of Hide, only if it is non-null.
        /// </summary>
        Action _menuCallbackAction, _exitCallback;
        /// <summary>
        /// The top-level menu. Submenus deactivate it instead of destroying it, so its buttons,
        /// focus target and navigation links survive a round trip.
        /// </summary>
        IGenericMenu _overview;
        int updateAspectCountDown = -1;
        IDropdownField _qualityDropdownField;
        /// <summary>
        /// "WIDTHxHEIGHT" labels rebuilt by SetupResolutionList each time the graphics menu opens;
        /// ApplyGraphics parses the selected label back into numbers by splitting on 'x'.
        /// </summary>
        string[] _resolutions;
        IControlsPresenter _controlsView;
        ITutorialViewAllPresenter _tutorialViewAllView;
        ISliderFieldPresenter _fontScaleSliderPres;
        IToggleField _parallaxToggle, _fullscreenToggle, _largeFontToggle;
        IMenuButtonPresenter _backButton, _audioButton, _genericBackButton;
        /// <summary>
        /// The submenu that owns the current generic back button, kept so the parameterless gamepad
        /// back action can destroy it.
        /// </summary>
        IGenericMenu _backButtonViewToHide;
        IGamepadNavInfoPresenter _navButton;

        /// <summary>
        /// Kept so ApplyGraphics and RestoreDefaultGraphics can read and set the graphics submenu's
        /// choices after ShowGraphicsOptions has built them.
        /// </summary>
        ITMPCyclerField _resolutionCycleField, _fullscreenCycleField, _largeFontCycleField, _lowResTextureField, _blurPanelField;

        /// <summary>
        /// Kept so buttons created later can be linked below them; _tutorialsBtn stays null on the
        /// title screen, which CreateBackButton checks.
        /// </summary>
        Button _graphicsBtn, _controlsBtn, _tutorialsBtn;


        /// <summary>
        /// Subscriptions that outlive a single submenu. Hide disposes every entry and swaps in a
        /// fresh list, so a later Show starts empty.
        /// </summary>
        IList<IDisposable> _disposables = new List<IDisposable>();

        public OptionsMenuController(
            IPresenterFactory<IDifficultyMenuPresenter> difficultyMenuPresenterFactory,
            IPresenterFactory<IGamepadNavInfoPresenter> gamepadNavPresenterFactory,
            IPresenterFactory<ITutorialViewAllPresenter> tutorialViewAllFactory,
            IPresenterFactory<Presenters.HUD.ITutorialTipPresenter> tipPresenterFactory,
            IPresenterFactory<IGenericMenu> menuFactory,
            IPresenterFactory<IMenuButtonPresenter> buttonFactory,
            IPresenterFactory<ISliderFieldPresenter> sliderFactory,
            IPresenterFactory<IControlsPresenter> controlsFactory,
            IPresenterFactory<IDropdownField> dropdownFactory,
            IPresenterFactory<IToggleField> toggleFactory,
            IPresenterFactory<ITMPCyclerField> cyclerFieldPresenterFactory,
            IRuntimeInputHandler runtimeInputHandler,
            ICharacterService characterService,
            ITutorialService tutorialService,
            IPreferencesService preferences,
            IMusicService musicService,
            ISFXService sfxService,
            Game.Config.IConfiguration config,
            IGameState gameState,
            Utilities.Logging.ILogger logger,
            ICharacterObservable characterObservable,
            Game.PlayerInput.IPlayerInput playerInput)
        {
            _DifficultyMenuPresenterFactory = difficultyMenuPresenterFactory;
            _characterObservable = characterObservable;
            _cyclerFieldPresenterFactory = cyclerFieldPresenterFactory;
            _gamepadNavPresenterFactory = gamepadNavPresenterFactory;
            _tutorialViewAllFactory = tutorialViewAllFactory;
            _tipPresenterFactory = tipPresenterFactory;
            _menuFactory = menuFactory;
            _controlsFactory = controlsFactory;
            _buttonFactory = buttonFactory;
            _sliderFactory = sliderFactory;
            _dropdownFactory = dropdownFactory;
            _toggleFactory = toggleFactory;
            _runtimeInputHandler = runtimeInputHandler;
            _characterService = characterService;
            _preferences = preferences;
            _tutorialService = tutorialService;
            _musicService = musicService;
            _sfxService = sfxService;
            _config = config;
            _gameState = gameState;
            _logger = logger;
            _playerInput = playerInput;
        }
        /// <summary>
        /// Order matters: the overview must exist before any button is made in its container, and
        /// each Create method links its button below the one made just before it, so audio,
        /// graphics, controls, tutorials and back must be created in this sequence.
        /// </summary>
        public void Show(Action exitCallback)
        {
            // While the menu is open, the pause key runs the input handler's callback; the
            // subscription lasts until Hide.
            _disposables.Add(_playerInput.WhenKeyDown.Where(x => x.Option == Game.PlayerInput.ControlOption.Pause).Subscribe(y => _runtimeInputHandler.CallBack()));

            _exitCallback = exitCallback;
            _overview = _menuFactory.Create(Director.TitleScreen, string.Empty);
            _overview.Init("Options", true);
            
            CreateAudioButton();
            CreateGraphicsButton();
            CreateControlsButton();
            // Tutorial tips are offered only outside the title screen; when skipped, _tutorialsBtn
            // stays null and the back button is linked to the controls button instead.
            if(!_gameState.TitleScreen) CreateTutorialsButton();            
            CreateBackButton();
            CreateGamepadNavInfo();
        }

        void CreateAudioButton()
        {
            //Button
            _audioButton = _buttonFactory.Create(_overview.ButtonContainer, string.Empty);
            _audioButton.WhenClickButton.Subscribe(x => ShowAudioOptions());
            _audioButton.ButtonText = "Audio";
            // The audio button takes initial focus; ShowOptions gives it focus again whenever a
            // submenu returns to the overview.
            _runtimeInputHandler.SetFirstSelected(_audioButton.Trans.gameObject);

        // Explicit mode turns off automatic neighbour search; the link to the button below is then
        // added by the MapVerticalNavigation call in CreateGraphicsButton.
        Navigation snav = _audioButton.Button.navigation;
            snav.mode = Navigation.Mode.Explicit;
            _audioButton.Button.navigation = snav;
        }

        void CreateGraphicsButton()
        {
            //Button
            var btn = _buttonFactory.Create(_overview.ButtonContainer, string.Empty);
            btn.WhenClickButton.Subscribe(x => ShowGraphicsOptions());
            btn.ButtonText = "Graphics";
            _graphicsBtn = btn.Button;
            // Links audio above graphics, so _audioButton must already exist.
            _runtimeInputHandler.MapVerticalNavigation(_audioButton.Button, _graphicsBtn);
        }

        void CreateDifficultyButton()
        {
            //Button
            var btn = _buttonFactory.Create(_overview.ButtonContainer, string.Empty);
            btn.WhenClickButton.Subscribe(x => ShowDifficultyOptions());
            btn.ButtonText = "Difficulty";
            // Expects _controlsBtn to be set, so it must run after CreateControlsButton.
            _runtimeInputHandler.MapVerticalNavigation(_controlsBtn, btn.Button);
        }

        void CreateControlsButton()
        {
            //Button
            var btn = _buttonFactory.Create(_overview.ButtonContainer, string.Empty);
            btn.WhenClickButton.Subscribe(x => ShowControlsOptions());
            btn.ButtonText = "Controls";
            _controlsBtn = btn.Button;
            // Needs _graphicsBtn, so CreateGraphicsButton must have run first.
            _runtimeInputHandler.MapVerticalNavigation(_graphicsBtn, _controlsBtn);
        }

        void CreateTutorialsButton()
        {
            //Button
            var btn = _buttonFactory.Create(_overview.ButtonContainer, string.Empty);
            btn.WhenClickButton.Subscribe(x => ShowTutorialOptions());
            btn.ButtonText = "Tutorial Tips";
            _tutorialsBtn = btn.Button;
            _runtimeInputHandler.MapVerticalNavigation(_controlsBtn , _tutorialsBtn);


        }

        void CreateGamepadNavInfo()
        {
            _navButton = _gamepadNavPresenterFactory.Create(_overview.ButtonContainer, string.Empty);
            // Of all the hints, only the select hint is shown on this screen.
            _navButton.Init(updown: false, leftright: false, alldirections: false, select: true, moreinfo: false, back: false, jettison: false, titleScreen: false);
            // Sets visibility once for the current state; the subscriptions below keep it current
            // afterwards.
            SetGamepadNavActivity();

            // The two filtered subscriptions together react to every value of GamepadActive, true
            // or false, and each re-reads the current value; the hint is visible only while a
            // gamepad is active.
            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => SetGamepadNavActivity()));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => SetGamepadNavActivity()));
        }

        void SetGamepadNavActivity()
        {
            _navButton.Trans.gameObject.SetActive(_gameState.GamepadActive.Value);
        }

        void CreateBackButton()
        {
            //Button
            _backButton = _buttonFactory.Create(_overview.ButtonContainer, string.Empty);
            // Clicking Back at the overview closes the whole options menu.
            _backButton.WhenClickButton.Subscribe(x => Hide());
            _backButton.ButtonText = "Back";
            // The opposite of the nav hint: this button is visible only while no gamepad is
            // active, where the gamepad back action does the same job.
            SetBackButtonActivity();

            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => SetBackButtonActivity()));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => SetBackButtonActivity()));

            // At the overview level the gamepad back action also calls Hide.
            _runtimeInputHandler.SetBackAction(Hide);
            // Links the back button below the last option button: tutorials when it was created,
            // otherwise controls.
            _runtimeInputHandler.MapVerticalNavigation(_tutorialsBtn == null ? _controlsBtn : _tutorialsBtn, _backButton.Button);
        }

        void SetBackButtonActivity()
        {
            // The Equals(null) check also skips a presenter that reports itself equal to null, as
            // a destroyed Unity object does.
            if (_backButton != null && !_backButton.Equals(null))
                _backButton.Trans.gameObject.SetActive(!_gameState.GamepadActive.Value);

         
        }
        /// <summary>
        /// Builds the Back button shared by the audio, graphics and tutorial submenus; clicking it,
        /// or the gamepad back action, destroys viewToHide and shows the overview again.
        /// _genericBackButton points only at the newest one, and each call adds two GamepadActive
        /// subscriptions that stay in _disposables until Hide.
        /// </summary>
        IMenuButtonPresenter CreateOptionsBackButton(IGenericMenu viewToHide)
        {
            _backButtonViewToHide = viewToHide;
            _genericBackButton = _buttonFactory.Create(viewToHide.ButtonContainer, string.Empty);
            _genericBackButton.WhenClickButton.Subscribe(x => ShowOptions(viewToHide));
            _genericBackButton.ButtonText = "Back";
            SetGenericBackButtonActivity();

            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => SetGenericBackButtonActivity()));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => SetGenericBackButtonActivity()));

            // Replaces the overview's Hide back action while the submenu is open.
            _runtimeInputHandler.SetBackAction(GoBackFromGenericOptions);


            return _genericBackButton;
        }

        /// <summary>
        /// Returns to the overview, then restores Hide as the back action for the next press.
        /// </summary>
        void GoBackFromGenericOptions()
        {
            ShowOptions(_backButtonViewToHide);
            _runtimeInputHandler.SetBackAction(Hide);
        }

        void SetGenericBackButtonActivity()
        {
            // The button of a submenu that has since been destroyed is skipped when GamepadActive
            // changes later.
            if (_genericBackButton != null && !_genericBackButton.Equals(null))
                _genericBackButton.Trans.gameObject.SetActive(!_gameState.GamepadActive.Value);
        }

        /// <summary>
        /// Every slider runs 0 to 1, starts from the stored preference and hands each new value
        /// straight to a service's set-and-save method, so audio changes take effect without an
        /// Apply step.
        /// </summary>
        void ShowAudioOptions()
        {           
            HideOptions();
            IGenericMenu audioMenu = _menuFactory.Create(Director.TitleScreen, string.Empty);
            audioMenu.Init("Audio", true);

            //Music Volume
            ISliderFieldPresenter musicVolumePres = _sliderFactory.Create(audioMenu.ButtonContainer, string.Empty);
            musicVolumePres.Init("Music Volume", 0, 1.0f, _preferences.MusicVol, _musicService.SetAndSaveVolume);

            //SFX/UIV Volume
            ISliderFieldPresenter sfxPresenter = _sliderFactory.Create(audioMenu.ButtonContainer, string.Empty);
            sfxPresenter.Init("SFX Volume", 0, 1.0f, _preferences.SFXVol, _sfxService.SetAndSaveVolume);

            //Ambient SFX Volume
            ISliderFieldPresenter enviromentPresenter = _sliderFactory.Create(audioMenu.ButtonContainer, string.Empty);
            enviromentPresenter.Init("Ambient SFX Volume", 0, 1.0f, _preferences.EnviromentVol, _sfxService.SetAndSaveEnviromentVolume);

            // The music slider takes focus so gamepad input starts at the top of the list.
            _runtimeInputHandler.SetFirstSelected(musicVolumePres.Slider);

            CreateOptionsBackButton(audioMenu);
        }

        /// <summary>
        /// The controls view is created under Director.Trans instead of Director.TitleScreen and
        /// gets its own back callback; the reference is kept so BackFromControls can destroy it.
        /// </summary>
        void ShowControlsOptions()
        {
            HideOptions();
            IControlsPresenter controlView = _controlsFactory.Create(Director.Trans, string.Empty);
            controlView.Init("Controls", BackFromControls);
            _controlsView = controlView;
        }

        /// <summary>
        /// Opens the difficulty menu for the current character without hiding the overview or
        /// changing the back action.
        /// </summary>
        void ShowDifficultyOptions()
        {
            IDifficultyMenuPresenter _challengeView = _DifficultyMenuPresenterFactory.Create(Director.TitleScreen, string.Empty);
            _challengeView.Init(true, null, null, _characterService.CurrentCharacter);
        }

        /// <summary>
        /// Rebuilt from scratch on every visit, including the return from the all-tips view, so the
        /// toggle label always matches the current TutorialsDisabled flag.
        /// </summary>
        void ShowTutorialOptions()
        {
            HideOptions();
            IGenericMenu tutorials = _menuFactory.Create(Director.TitleScreen, string.Empty);
            tutorials.Init("Tutorial", true );


            IMenuButtonPresenter disableTut = _buttonFactory.Create(tutorials.ButtonContainer, string.Empty);
            disableTut.WhenClickButton.Subscribe(x => ToggleTutorials(disableTut));
            // The label names the action the button will perform: it reads "Enable" while tips are
            // disabled.
            disableTut.ButtonText = (_characterService.CurrentCharacter.TutorialState.TutorialsDisabled ? "Enable" : "Disable") + " Tutorial Tips";

            IMenuButtonPresenter resetTut = _buttonFactory.Create(tutorials.ButtonContainer, string.Empty);
            resetTut.WhenClickButton.Subscribe(x => ResetTutorials());
            resetTut.ButtonText = "Reset Tutorial Tips";

            IMenuButtonPresenter viewAll = _buttonFactory.Create(tutorials.ButtonContainer, string.Empty);
            viewAll.WhenClickButton.Subscribe(x => ShowAllTutorials(tutorials));
            viewAll.ButtonText = "Show All Tips";

            // Links the three buttons top to bottom, disable above reset above view-all.
            _runtimeInputHandler.MapVerticalNavigation(disableTut.Button, resetTut.Button);
            _runtimeInputHandler.MapVerticalNavigation(resetTut.Button, viewAll.Button);
            _runtimeInputHandler.SetFirstSelected(disableTut.Button.gameObject);

            CreateOptionsBackButton(tutorials);
        }

        /// <summary>
        /// Destroys the tutorial menu and replaces it with a scrolling list of the tips the service
        /// reports as seen.
        /// </summary>
        void ShowAllTutorials(IGenericMenu tutorialView)
        {
            tutorialView.Destroy();

            ITutorialViewAllPresenter tutorialViewAll = _tutorialViewAllFactory.Create(Director.TitleScreen, string.Empty);
            tutorialViewAll.Init("Tutorial Tips", BackFromViewAllTutorials);

            List<Game.Data.Tutorial> seenTut = _tutorialService.ReturnSeenTutorials();

            foreach (Game.Data.Tutorial t in seenTut)
            {
                Presenters.HUD.ITutorialTipPresenter tut = _tipPresenterFactory.Create(tutorialViewAll.TipContainer, string.Empty);
                tut.Header.text = t.Header;
                tut.Body.text = t.Description;
                // Moving each new tip to first sibling reverses the list order: with tips A, B, C
                // returned in that order, C ends up at the top and A at the bottom.
                tut.Trans.SetAsFirstSibling();
            }

            IMenuButtonPresenter backButton = _buttonFactory.Create(tutorialViewAll.FooterContainer, string.Empty);
            backButton.WhenClickButton.Subscribe(x => BackFromViewAllTutorials());
            backButton.ButtonText = "Back";

            _tutorialViewAllView = tutorialViewAll;
            // Gamepad back behaves like the footer Back button.
            _runtimeInputHandler.SetBackAction(BackFromViewAllTutorials);
        }

        /// <summary>
        /// Destroys the all-tips view and rebuilds the tutorial menu, whose CreateOptionsBackButton
        /// call points the back action at GoBackFromGenericOptions again.
        /// </summary>
        void BackFromViewAllTutorials()
        {
            _tutorialViewAllView.Destroy();
            ShowTutorialOptions();
        }

        /// <summary>
        /// Flips the flag on the current character, then notifies observers with the new disabled
        /// value and relabels the button. Example: false becomes true, observers receive true, the
        /// label becomes "Enable Tutorial Tips" and any open tip popup is hidden.
        /// </summary>
        void ToggleTutorials(IMenuButtonPresenter btn)
        {
            _characterService.CurrentCharacter.TutorialState.TutorialsDisabled = !_characterService.CurrentCharacter.TutorialState.TutorialsDisabled;
            _characterObservable.TutorialsEnabledChange(_characterService.CurrentCharacter.TutorialState.TutorialsDisabled);
            btn.ButtonText = (_characterService.CurrentCharacter.TutorialState.TutorialsDisabled ? "Enable" : "Disable") + " Tutorial Tips";
            if (_characterService.CurrentCharacter.TutorialState.TutorialsDisabled) _tutorialService.HideTutorialPopup();
        }

        void ResetTutorials()
        {
            // Clears tutorial progress through the service, then hides any tip popup that is open.
            _tutorialService.ResetTutorials(); 
            _tutorialService.HideTutorialPopup();
        }

        /// <summary>
        /// Called by the controls view when it closes; it returns to the overview with Hide as the
        /// back action.
        /// </summary>
        void BackFromControls()
        {
            ShowOptions(_controlsView);
            _runtimeInputHandler.SetBackAction(Hide);
        }

        /// <summary>
        /// Each cycler shows a pending choice. Only Font Size has a change callback, which applies
        /// at once; the other fields take effect in ApplyGraphics, reached through Apply or Restore
        /// Defaults.
        /// </summary>
        void ShowGraphicsOptions()
        {
            HideOptions();
            IGenericMenu graphics = _menuFactory.Create(Director.TitleScreen, string.Empty);
            graphics.Init("Graphics", true);

            //Resolution
            int resIndex = SetupResolutionList();
            ITMPCyclerField resolutionPresenter = _cyclerFieldPresenterFactory.Create(graphics.ButtonContainer, string.Empty);
            resolutionPresenter.Init("Resolution", _resolutions, resIndex);
            _resolutionCycleField = resolutionPresenter;
            _runtimeInputHandler.SetFirstSelected(_resolutionCycleField.LeftSelectedObject.gameObject);

            //Full Screen
            ITMPCyclerField fullScreenPresenter = _cyclerFieldPresenterFactory.Create(graphics.ButtonContainer, string.Empty);
            fullScreenPresenter.Init("Full Screen", new string[] { "Off", "On" }, Screen.fullScreen ? 1 : 0);
            // Each field after the first is linked with the field created just before it, chaining
            // the fields top to bottom.
            fullScreenPresenter.MapVerticalNavigation(resolutionPresenter);
            _fullscreenCycleField = fullScreenPresenter;

            //Large Font
            var largeFontPresenter = _cyclerFieldPresenterFactory.Create(graphics.ButtonContainer, string.Empty);
            largeFontPresenter.Init("Font Size", new string[] {  "Standard", "Large" }, _preferences.LargeFontEnabled ? 1 : 0, SetLargeFont);
            largeFontPresenter.MapVerticalNavigation(fullScreenPresenter);
            _largeFontCycleField = largeFontPresenter;

            //Texture Quality
            var lowResTexPresenter = _cyclerFieldPresenterFactory.Create(graphics.ButtonContainer, string.Empty);
            lowResTexPresenter.Init("Texture Quality", new string[] { "Standard", "Low" }, _preferences.LowRezTexEnabled ? 1 : 0);
            lowResTexPresenter.MapVerticalNavigation(largeFontPresenter);
            _lowResTextureField = lowResTexPresenter;

            //Blur Panel
            var blurPanelPresenter = _cyclerFieldPresenterFactory.Create(graphics.ButtonContainer, string.Empty);
            // The stored preference is used directly as the index: 0 is Off and 1 is On.
            blurPanelPresenter.Init("Transparent UI", new string[] { "Off", "On" }, _preferences.PanelBlur);
            blurPanelPresenter.MapVerticalNavigation(lowResTexPresenter);
            _blurPanelField = blurPanelPresenter;

            //Button
            var applyBtn = _buttonFactory.Create(graphics.ButtonContainer, string.Empty);
            applyBtn.WhenClickButton.Subscribe(x => ApplyGraphics());
            applyBtn.ButtonText = "Apply";
            // Both arrows of the blur field lead down to Apply, so focus reaches Apply from either
            // side.
            _runtimeInputHandler.MapVerticalNavigation(blurPanelPresenter.RightSelectedObject, applyBtn.Button);
            _runtimeInputHandler.MapVerticalNavigation(blurPanelPresenter.LeftSelectedObject, applyBtn.Button);

            //Restore Defaults
            var restoreDefBtn = _buttonFactory.Create(graphics.ButtonContainer, string.Empty);
            restoreDefBtn.WhenClickButton.Subscribe(x => RestoreDefaultGraphics());
            restoreDefBtn.ButtonText = "Restore Defaults";
            _runtimeInputHandler.MapVerticalNavigation(applyBtn.Button, restoreDefBtn.Button);

            //Back
            var backBtn = CreateOptionsBackButton(graphics);
            _runtimeInputHandler.MapVerticalNavigation(restoreDefBtn.Button, backBtn.Button);
        }

        /// <summary>
        /// Restores full screen on, the last resolution in the list, standard font, standard
        /// textures and transparent UI on, then applies at once. SetLargeFont is called directly so
        /// the standard font is stored and broadcast as well.
        /// </summary>
        void RestoreDefaultGraphics()
        {
            _fullscreenCycleField.UpdateValueIndex(1);
            _resolutionCycleField.UpdateValueIndex(_resolutions.Length - 1);
            _largeFontCycleField.UpdateValueIndex(0);
            _lowResTextureField.UpdateValueIndex(0);
            _blurPanelField.UpdateValueIndex(1);
            SetLargeFont(0);
            ApplyGraphics();
            
        }

        void RestoreDefaults()
        {
            _preferences.RestoreDefaults();
        }
        void SetParallax(bool parallaxEnabled)
        {
            _preferences.ParallaxEnabled = parallaxEnabled;
        }

        /// <summary>
        /// Cycler index 1 means Large. SetValueAndForceNotify pushes the value to subscribers even
        /// when it has not changed.
        /// </summary>
        void SetLargeFont(int largeFont)
        {
            _preferences.LargeFontEnabled = largeFont == 1;
            _gameState.LargeFontEnabled.SetValueAndForceNotify(largeFont == 1);
        }

        void SetQualitySettings(int qualitySetting)
        {
            _qualityDropdownField.UpdateValueIndex(qualitySetting);
            _preferences.QualitySetting = qualitySetting;     
        }

        /// <summary>
        /// Reads the pending cycler indices. The texture index doubles as
        /// QualitySettings.masterTextureLimit, so Low (1) loads textures at half size and Standard
        /// (0) at full size.
        /// </summary>
        void ApplyGraphics()
        {
            _preferences.LowRezTexEnabled = _lowResTextureField.GetIndex() == 1;
            QualitySettings.masterTextureLimit = _lowResTextureField.GetIndex();


            bool fullscreen = _fullscreenCycleField.GetIndex() == 1;
            // Example: "1920x1080" splits into "1920" and "1080", which are converted to the
            // integers 1920 and 1080.
            string[] res = _resolutions[_resolutionCycleField.GetIndex()].Split('x');
            string x = res[0];
            string y = res[1];
            Resolution resolution = new Resolution
            {
                width = System.Convert.ToInt32(x),
                height = System.Convert.ToInt32(y),
            };

            // The fullscreen flag comes from the cycler: index 1 is On.
            Screen.SetResolution(resolution.width, resolution.height, fullscreen);
            // Screen.SetResolution does not take effect within the current frame, so the camera
            // and aspect update runs later as a coroutine started through UniRx.
            Observable.FromCoroutine(() => WaitAndUpdate()).Subscribe();
            _preferences.PanelBlur = _blurPanelField.GetIndex();
        }

        /// <summary>
        /// Waits for two end-of-frame points, then calls AspectUtility.SetCameras and
        /// Director.AspectRatioUpdate so they see the new screen size.
        /// </summary>
        IEnumerator WaitAndUpdate()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            AspectUtility.SetCameras();
            Director.AspectRatioUpdate();
        }

        /// <summary>
        /// Keeps unique labels at least as large as the configured minimum and returns the index of
        /// the stored resolution. resIndex counts kept entries before the match and stops growing
        /// once a match is found. Example: kept 1280x720, 1600x900, 1920x1080 with 1600x900 stored
        /// gives 1.
        /// </summary>
        int SetupResolutionList()
        {
            List<string> newResolutionList = new List<string>();
            int resIndex = 0;
            bool usingPersonalRes = false;

            foreach (Resolution r in _preferences.AvailableResolutions)
            {
                if (r.width >= _config.MinResolution.x && r.height >= _config.MinResolution.y)
                {
                    string thisRes = r.width + "x" + r.height;
                    // A size that appears more than once, such as one size listed at several
                    // refresh rates, is kept only once.
                    if (!newResolutionList.Contains(thisRes))
                    {
                        newResolutionList.Add(thisRes);
                        if (_preferences.MatchStoredResoltuion(r.width, r.height))
                        {
                            usingPersonalRes = true;
                        }
                        else if (!usingPersonalRes) resIndex++;

                    }
                }
            }
            _resolutions = newResolutionList.ToArray();

            // With no match, resIndex equals the count of kept entries and falls back to 0, the
            // first resolution.
            if (resIndex > _resolutions.Length - 1) resIndex = 0;

            return resIndex;
        }

        public void Hide()
        {
            // Releases the pause and GamepadActive subscriptions before the overview is destroyed,
            // so their handlers do not reach destroyed presenters.
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();
            _overview.Destroy();
            if (_exitCallback != null)
            {
                _exitCallback();
            }
        }

        void HideOptions()
        {
            // Deactivates rather than destroys, and clears the back action until the new submenu
            // sets its own.
            _overview.Trans.gameObject.SetActive(false);
            _runtimeInputHandler.ClearBackAction();
        }

        void ShowOptions(IGenericMenu viewToHide)
        {
            // Destroys the submenu, shows the overview again, gives focus back to the audio button
            // and makes back close the whole menu.
            viewToHide.Destroy();
            _overview.Trans.gameObject.SetActive(true);
            _runtimeInputHandler.SetFirstSelected(_audioButton.Trans.gameObject);
            _runtimeInputHandler.SetBackAction(Hide);
        }

        /// <summary>
        /// Same steps as the IGenericMenu overload, for the controls view; it always returns null.
        /// </summary>
        Action ShowOptions(IControlsPresenter viewToHide)
        {
            viewToHide.Destroy();
            _overview.Trans.gameObject.SetActive(true);
            _runtimeInputHandler.SetFirstSelected(_audioButton.Trans.gameObject);
            _runtimeInputHandler.SetBackAction(Hide);
            return null;
        }
    }
}
