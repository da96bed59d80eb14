/*
 * Toggles a pause menu on the Pause key. Opening it builds a menu with Resume, Options, Return To
 * Title Screen and Quit buttons from presenter factories, and saves the current selection and back
 * action. Closing it destroys the menu and restores what was saved. PauseCalled decides whether a
 * Pause press should act as a back press instead, while PauseLogic flips the shared IGameState
 * flags. Quitting may save, fades to black and exits the application, and returning to the title
 * unloads every scene except "UI" before loading the title scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ModestTree;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Steamworks;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
	public class PauseMenuController : Controller, IPauseMenuController
	{
		private const string TITLE_SCREEN = "Title Screen";
		private readonly IPresenterFactory<IGenericMenu> _menuPresenterFactory;
		private readonly IPresenterFactory<IGamepadNavInfoPresenter> _gamepadNavPresenterFactory;
		private readonly IPresenterFactory<IMenuButtonPresenter> _menuButtonPresenterFactory;
		private readonly IRuntimeInputHandler _runtimeInputHandler;
		private readonly ICharacterService _characterService;
		private readonly IAchievementService _achievementService;
		private readonly IGameState _gameState;
		private readonly IMusicService _musicService;
		private readonly ISFXService _sfxService;
		private readonly IUIDirector _uiDirector;
		private readonly ITutorialService _tutorialService;
		private readonly IOptionsMenuController _optionsMenu;
		private IGenericMenu _menuPresenter;
		/// <summary>
		/// Set when GamePaused was already true as the menu opened, so closing the menu leaves the
		/// game paused for whatever paused it first.
		/// </summary>
		private bool _preventUnpausing;
		private bool _inOptionsMenu;
		private bool _quitting;
		private IGamepadNavInfoPresenter _navButton;
		private Button _resumeBtn;
		private Button _optionsBtn;
		private Button _returnBtn;
		private Button _quitBtn;
		/// <summary>
		/// Holds only the gamepad-visibility subscriptions; it is emptied on resume, on title
		/// return and before the quit button is built.
		/// </summary>
		private IList<IDisposable> _disposables = new List<IDisposable>();
		private IPlayerInput _playerInput;
		/// <summary>
		/// Captured when the menu opens and put back by Resume, then cleared to null.
		/// </summary>
		private GameObject _previouslySelected;
		private System.Action _previousBackAction;
		
		public PauseMenuController(
			IPresenterFactory<IGenericMenu> menuPresenterFactory,
			IPresenterFactory<IGamepadNavInfoPresenter> gamepadNavPresenterFactory,
			IPresenterFactory<IMenuButtonPresenter> menuButtonPresenterFactory,
			IRuntimeInputHandler runtimeInputHandler,
			IPlayerInput playerInput,
			IGameState gameState,
			IOptionsMenuController optionsMenu,
			ICharacterService characterService,
			IUIDirector uiDirector,
			IMusicService musicService,
			ISFXService sfxService,
			ITutorialService tutorialService,
			IAchievementService achievementService)
		{
			_menuPresenterFactory = menuPresenterFactory;
			_gamepadNavPresenterFactory = gamepadNavPresenterFactory;
			_menuButtonPresenterFactory = menuButtonPresenterFactory;
			_runtimeInputHandler = runtimeInputHandler;
			_playerInput = playerInput;
			_gameState = gameState;
			_optionsMenu = optionsMenu;
			// Starts closed, because PauseLogic decides between opening and closing purely from
			// this flag.
			_gameState.InPauseMenu.Value = false;
			_preventUnpausing = false;
			_inOptionsMenu = false;
			_quitting = false;
			_musicService = musicService;
			_sfxService = sfxService;
			_uiDirector = uiDirector;
			_characterService = characterService;
			_tutorialService = tutorialService;
			_achievementService = achievementService;
			InitKeybindings();
		}

		private void InitKeybindings()
		{
			// This subscription is not added to _disposables, so it stays active for the life of
			// the input stream.
			_playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.Pause).Subscribe(y =>
			{
				PauseCalled();
			});
		}

		public void PauseCalled()
		{
			if (_gameState.ReturningFromFirstTimeCharacterCreation)
				return;
			
			// When the storylet can change, or during character progression, a Pause press over
			// other open panels, the chart, character progression or the options menu is routed to
			// the input handler's back callback instead of opening the menu. Otherwise it falls
			// through to PauseLogic.
			if (!_gameState.CannotChangeStorylet.Value || _gameState.InCharacterProgression.Value)
			{
				if (_gameState.LoadingGame)
					return;

				if ((!Director.PanelsEmpty() && !_gameState.InPauseMenu.Value) ||
					_gameState.InChart || _gameState.InCharacterProgression.Value || _inOptionsMenu)
				{
					_runtimeInputHandler.CallBack();
					return;
				}
			}

			PauseLogic();
		}

		public void PauseLogic()
		{
			// Any of these states ignores the request entirely, leaving InPauseMenu unchanged.
			if (_inOptionsMenu || _gameState.InDeathScreen || _gameState.InModal || _gameState.TitleScreen ||
				_gameState.InJettisonModal.Value || _gameState.Fading || _gameState.ReturningToTitleScreen.Value)
				return;

			if (!_gameState.InPauseMenu.Value)
			{
				if (!_gameState.GamePaused.Value)
				{
					_gameState.GamePaused.SetValueAndForceNotify(true);
				}
				else
				{
					_preventUnpausing = true;
				}

				// Assumes an active EventSystem exists, since EventSystem.current is dereferenced
				// directly.
				_previouslySelected = EventSystem.current.currentSelectedGameObject;
				_previousBackAction = _runtimeInputHandler.ReturnBackAction();
				InitPauseMenuScreen();
			}
			else
			{
				if (_preventUnpausing)
				{
					Resume();
					_preventUnpausing = false;
				}
				else
				{
					_gameState.GamePaused.SetValueAndForceNotify(false);
					Resume();
				}
				_tutorialService.CheckIfTutorialShouldFire();
			}

			// The toggle runs after both branches, so InPauseMenu is still false while the menu is
			// being built and only becomes true once construction is done.
			_gameState.InPauseMenu.Value = !_gameState.InPauseMenu.Value;
		}

		public void InitPauseMenuScreen()
		{
			// The menu is parented under Director.TitleScreen and titled "Main Menu".
			_menuPresenter = _menuPresenterFactory.Create(Director.TitleScreen, string.Empty);
			_menuPresenter.Init("Main Menu", true);
			// The order matters. Each Create method links the previous button for vertical
			// navigation, so Resume must come first. CreateQuitButton disposes _disposables, so
			// the gamepad info must be created after it or its subscriptions would be lost.
			CreateResumeButton();
			CreateOptionsButton();
			CreateReturnToTitleScreenButton();
			CreateQuitButton();
			CreateGamepadNavInfo();
		}

		private void CreateGamepadNavInfo()
		{
			_navButton = _gamepadNavPresenterFactory.Create(_menuPresenter.ButtonContainer, string.Empty);
			_navButton.Init(true, false, false, true, false, true, false, false);
			// Sets the starting visibility directly, because SetGamepadNavActivity does nothing
			// while InPauseMenu is still false during construction.
			_navButton.Trans.gameObject.SetActive(_gameState.GamepadActive.Value);
			
			// The two filtered subscriptions together react to every change of GamepadActive, to
			// true or to false.
			_disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y =>
			{
				SetGamepadNavActivity();
			}));
			
			_disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y =>
			{
				SetGamepadNavActivity();
			}));
		}

		private void SetGamepadNavActivity()
		{
			if (_gameState.InPauseMenu.Value)
				_navButton.Trans.gameObject.SetActive(_gameState.GamepadActive.Value);
		}

		private void CreateOptionsButton()
		{
			var optionsButtonPresenter = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer, string.Empty);

			optionsButtonPresenter.WhenClickButton.Subscribe(x =>
			{
				GoToOptionsMenu();
			});

			optionsButtonPresenter.ButtonText = "Options";
			_optionsBtn = optionsButtonPresenter.Button;
			
			// Relies on _resumeBtn having been assigned by CreateResumeButton beforehand.
			_runtimeInputHandler.MapVerticalNavigation(_resumeBtn, _optionsBtn);
		}

		private void GoToOptionsMenu()
		{
			_inOptionsMenu = true;
			Hide();
			// Passes Show as the callback, so closing options re-displays this menu, clears
			// _inOptionsMenu and restores Resume as the selection.
			_optionsMenu.Show(Show);
		}

		private void CreateResumeButton()
		{
			var resumeButtonPresenter = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer, string.Empty);

			resumeButtonPresenter.WhenClickButton.Subscribe(x =>
			{
				PauseCalled();
			});

			resumeButtonPresenter.ButtonText = "Resume";
			// Resume becomes the initial selection, and the back action re-enters PauseCalled so
			// that Back closes the menu.
			_runtimeInputHandler.SetFirstSelected(resumeButtonPresenter.Trans.gameObject);
			_runtimeInputHandler.SetBackAction(PauseCalled);
			
			var buttonNavigation = resumeButtonPresenter.Button.navigation;
			// Explicit mode makes the button follow only the links set through
			// MapVerticalNavigation rather than automatic neighbours.
			buttonNavigation.mode = Navigation.Mode.Explicit;
			resumeButtonPresenter.Button.navigation = buttonNavigation;

			_resumeBtn = resumeButtonPresenter.Button;
		}

		private void CreateReturnToTitleScreenButton()
		{
			var returnToTitleScreenButtonPresenter = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer, string.Empty);
			
			returnToTitleScreenButtonPresenter.WhenClickButton.Subscribe(x =>
			{
				// Choosing "Yes" runs TitleScreen, while "Perhaps not" just dismisses the alert.
				Alerter.WithTwoButtons("Returning to Title Screen", "Leaving the game now will discard any progress you've made since last visiting Dock. Are you sure you want to quit?", "Yes", TitleScreen, "Perhaps not", true);
			});

			returnToTitleScreenButtonPresenter.ButtonText = "Return To Title Screen";
			_returnBtn = returnToTitleScreenButtonPresenter.Button;
			
			_runtimeInputHandler.MapVerticalNavigation(_optionsBtn, _returnBtn);
		}

		private void CreateQuitButton()
		{
			_disposables.ForEach(x => x.Dispose());
			_disposables = new List<IDisposable>();

			var quitButtonPresenter = _menuButtonPresenterFactory.Create(_menuPresenter.ButtonContainer, string.Empty);
			quitButtonPresenter.WhenClickButton.Subscribe(x =>
			{
				SaveThenQuit();
			});
			quitButtonPresenter.ButtonText = "Quit";
			_quitBtn = quitButtonPresenter.Button;
			
			_runtimeInputHandler.MapVerticalNavigation(_returnBtn, _quitBtn);
		}

		private void SaveThenQuit()
		{
			// Blocks repeated Quit clicks from starting a second save or fade while the first quit
			// is running.
			if (_quitting)
				return;

			// Save automatically to character's last visited location
			// If the location has not yet been saved (and the player quits anyway, at the end of the tutorial), we assume it's safe to go ahead and quit and not save
			// Similarly, if the player quits whilst at an event, we assume they're safe to do so and do not save, as anything unconcluded would progress
			// upon reload the next time they play the game
			if (_gameState.IsDocked.Value && _characterService.CurrentCharacter.AtEvent == null)
			{
				_characterService.Save(false);
			}
			_quitting = true;
			// Runs the Quit coroutine through UniRx, so no MonoBehaviour is needed to host it.
			Observable.FromCoroutine(Quit).Subscribe();
		}

		private IEnumerator Quit()
		{
			bool waiting = true;
			float counter = 0f;
			_uiDirector.FadeToBlack(1.2f, null);

			while (waiting)
			{
				// Unscaled time keeps the wait running whatever Time.timeScale is. The loop ends
				// once about 1.1 seconds have accumulated, just before the 1.2-second fade
				// finishes.
				counter += Time.unscaledDeltaTime;
				if (counter >= 1.1f)
					waiting = false;

				yield return null;
			}

			_quitting = false;
			if (_gameState.SteamActive)
				SteamUserStats.StoreStats();
			else if (_achievementService.GogIsSignedIn()) { }
				
			Application.Quit();
		}
		
		private void Resume()
		{
			// This logic and the following two variables are necessary because pausing behaviour differs slightly depending on whether already paused
			if (_previouslySelected != null)
				_runtimeInputHandler.SetFirstSelected(_previouslySelected);
			
			if (_previousBackAction != null)
				_runtimeInputHandler.SetBackAction(_previousBackAction);

			_previouslySelected = null;
			_previousBackAction = null;

			// Disposing first stops the gamepad subscriptions from touching _navButton after the
			// menu is destroyed.
			_disposables.ForEach(x => x.Dispose());
			_disposables = new List<IDisposable>();
			
			_menuPresenter.Destroy();
		}

		public void TitleScreen()
		{
			_sfxService.StopAtmosphere(1f);
			_musicService.StopMusic(1f);
			// Clears the main and side panels before the scene switch so that no gameplay panels
			// are carried over.
			Director.ClearPassedPanel(PanelOrder.MainPanel);
			Director.ClearPassedPanel(PanelOrder.SidePanel);
			_disposables.ForEach(x => x.Dispose());
			_disposables = new List<IDisposable>();
			_menuPresenter.Dispose();
			// Raised before Resume so that PauseLogic ignores Pause presses while the title load
			// is in progress.
			_gameState.ReturningToTitleScreen.SetValueAndForceNotify(true);
			Resume();
			// TitleScreen bypasses PauseLogic, so the pause-menu flag has to be flipped here
			// instead.
			_gameState.InPauseMenu.Value = !_gameState.InPauseMenu.Value;
			
			int count = SceneManager.sceneCount;
			List<Scene> scenesToBeUnloaded = new List<Scene>();

			// Scenes are collected first and then unloaded, so the indices used by GetSceneAt are
			// not read while scenes are being unloaded.
			for (int i = 0; i < count; i++)
			{
				Scene scene = SceneManager.GetSceneAt(i);
				
				if(scene.name != "UI")
					scenesToBeUnloaded.Add(scene);
			}

			foreach (var scene in scenesToBeUnloaded)
			{
				SceneManager.UnloadSceneAsync(scene);
			}
			
			// Loads additively, so the retained "UI" scene stays loaded alongside the title
			// screen.
			SceneManager.LoadSceneAsync(TITLE_SCREEN, LoadSceneMode.Additive);
		}

		private void Hide()
		{
			_menuPresenter.Trans.gameObject.SetActive(false);
		}

		private void Show()
		{
			_inOptionsMenu = false;
			_menuPresenter.Trans.gameObject.SetActive(true);
			
			if (_resumeBtn != null)
				_runtimeInputHandler.SetFirstSelected(_resumeBtn.gameObject);
			
			// Restores PauseCalled as the back action, which the options menu may have replaced.
			_runtimeInputHandler.SetBackAction(PauseCalled);
		}
	}
}
