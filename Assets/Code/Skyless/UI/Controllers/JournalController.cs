/*
 * Builds and tears down the journal side panel, which lists the current character's quests with
 * their objectives. Show creates a scroll panel, registers it with Director and pauses the game.
 * It then adds one quest presenter per quest and links their buttons for vertical gamepad
 * navigation. Hide removes the journal from the controller service, destroys the scroll panel, and
 * unpauses only when Director reports no panels left. Whether each quest is expanded is kept in
 * _toggledQuests, keyed by quest id, so it survives Hide and Show cycles and redraws.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Officers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Journal;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Priderel.Interfaces.Enums;
using UnityEngine.UI;
using Priderel.Presentation.Interfaces;
using UniRx;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{

    public class JournalController : RightHandPanelBaseController, IJournalController
    {
        private readonly IGameState _gameState;
        private readonly ICharacterService _characterService;
        private readonly IPresenterFactory<IRightHandFullScrollPanelPresenter> _scrollPanelFactory;
        private readonly IPresenterFactory<IQuestPresenter> _questFactory;
        private readonly IPresenterFactory<IJournalPresenter> _journalPresenterFactory;
        private readonly IPresenterFactory<IObjectivePresenter> _objectiveFactory;
        private readonly IStoryFormatter _storyFormatter;

        private readonly IRuntimeInputHandler _runtimeInputHandler;
        private readonly IGamepadNavService _gamepadNavService;
        private readonly IUIRedrawService _redrawService;
        private readonly IControllerService _controllerService;
        /// <summary>
        /// Guards Show and Hide: Hide does nothing while this is false, and Toggle uses it to pick
        /// which one to call.
        /// </summary>
        private bool _currentlyOpen;
        /// <summary>
        /// Created once in the constructor and never cleared, so expansion state lasts for the
        /// controller's lifetime.
        /// </summary>
        private Dictionary<int, bool> _toggledQuests;
        private IScrollPanelPresenter _scrollPanelPresenter;
        private IJournalPresenter _presenter;
        /// <summary>
        /// Button of the first quest added by the most recent Show; ActivatePanel gives it initial
        /// focus.
        /// </summary>
        private GameObject _firstSelectable;

        public JournalController(
            IGameState gameState, 
            ICharacterService characterService, 
            IPresenterFactory<IRightHandFullScrollPanelPresenter> scrollPanelFactory,
            IPresenterFactory<IQuestPresenter> questFactory,
            IPresenterFactory<IJournalPresenter> journalPresenterFactory, 
            IPresenterFactory<IObjectivePresenter> objectiveFactory, 
            IStoryFormatter storyFormatter,
            IRuntimeInputHandler runtimeInputHandler,
            IControllerService controllerService,
            IGamepadNavService gamepadNavService, 
            IUIRedrawService redrawService)
        {
            // Values held in fields of RightHandPanelBaseController, set here for the journal.
            tabIndex = 2;
            titleBarString = "Journal";
            _storyFormatter = storyFormatter;
            _gameState = gameState;
            _characterService = characterService;
            _scrollPanelFactory = scrollPanelFactory;
            _questFactory = questFactory;
            _journalPresenterFactory = journalPresenterFactory;
            _objectiveFactory = objectiveFactory;
            _runtimeInputHandler = runtimeInputHandler;
            _gamepadNavService = gamepadNavService;
            _controllerService = controllerService;
            _redrawService = redrawService;

            _toggledQuests = new Dictionary<int, bool>();
            _redrawService.AssignJournalController(this);
        }

        public void ToggleAndActivate()
        {
            Toggle();

            // Toggle may have just closed the panel, and activation only applies to an open one.
            if (!_currentlyOpen)
                return;

            ActivatePanel();
        }

        public void ActivatePanel()
        {
            // Hands the controller service callbacks so it can later reactivate or deactivate the
            // journal itself.
            _controllerService.StorePanel(PanelType.Journal, () => ActivatePanel(), () => DeactivatePanel());

            // Interactability is switched only in gamepad mode; with mouse input the canvas group
            // is left as it is.
            if (_presenter != null && _gameState.GamepadActive.Value)
            {
                _presenter.CanvasGroup.interactable = true;
            }

            // Focuses the first quest button, or clears the selection when no button has been
            // recorded.
            if (_firstSelectable != null)
            {
                _runtimeInputHandler.SetFirstSelected(_firstSelectable);
            } else
            {
                _runtimeInputHandler.HardDeselect();
            }

            if (_gameState.GamepadActive.Value)
            {
                Director.UpateTips("Journal");
            }
            _runtimeInputHandler.SetBackAction(Hide);
        }

        public void DeactivatePanel()
        {
            if (_presenter != null && _gameState.GamepadActive.Value)
            {
                _presenter.CanvasGroup.interactable = false;
            }

            // Tips return to the default set whether or not a gamepad is active.
            Director.UpateTips("Default");
        }

        public void RemoveAndDeactivatePanel()
        {
            _controllerService.DeactivateAndRemove(PanelType.Journal);
            Director.UpateTips("Default");
        }

        public void RemoveAndDeactivatePanelForSidePanelNav()
        {
            _controllerService.DeactivateAndRemoveForSidePanelNav(PanelType.Journal);
            Director.UpateTips("Default");
        }

        void Toggle()
        {
            // Runs first so a panel whose presenter was destroyed elsewhere is closed, and
            // _currentlyOpen reset, before deciding whether to show or hide.
            PresenterNullCheck();

            if (_currentlyOpen)
            {
                Hide();
            }
            else
            {
                Show();
            }

            return;
        }

        public void RedrawJournalIfOpen()
        {
            PresenterNullCheck();

            // Redraws by full rebuild; expansion state persists through _toggledQuests.
            if (_currentlyOpen)
            {
                Hide();
                Show();
            }
        }

        private void PresenterNullCheck()
        {
            // Catches a reference that is still set but compares equal to null, the state Unity
            // objects are in after being destroyed.
            if ((_scrollPanelPresenter != null && _scrollPanelPresenter.Equals(null)) &&
            _currentlyOpen)
            {
                Hide();
            }
        }

        public void Show()
        {
            _rightHandPanelHeaderController.SetTab(this);
            // SetValueAndForceNotify notifies subscribers even if the game was already paused.
            _gameState.GamePaused.SetValueAndForceNotify(true);
            _currentlyOpen = true;
            SetUpScrollPanel();
            // Quest presenters are placed in this presenter's Container, inside the scroll panel's
            // content.
            _presenter = _journalPresenterFactory.Create(_scrollPanelPresenter.GetContent(), string.Empty);

            // Only quests with Level above zero are shown, ordered ascending by QuestCompleted;
            // OrderBy is stable, so ties keep the service's order.
            var quests = _characterService.GetPossessionsForCategories(Category.Quest).Where(x => x.Level > 0).OrderBy(x => x.QuestCompleted);
            IQuestPresenter lastPresenter = null;

            foreach (var quest in quests)
            {
                // Quests seen for the first time start collapsed; known ones reuse their stored
                // state.
                if (!_toggledQuests.ContainsKey(quest.Id))
                {
                    _toggledQuests.Add(quest.Id, false);
                }

                var presenter = _questFactory.Create(_presenter.Container, string.Empty);
                presenter.Init(quest, _toggledQuests[quest.Id], _characterService.CurrentCharacter, _storyFormatter);

                // Captured by the header click subscription below.
                var questCopy = quest;
                var objectives = _characterService.GetObjectivesForQuest(quest.Id);

                foreach (var questObjective in objectives)
                {
                    // Objectives without a LevelDescriptionOnly get no presenter.
                    if (questObjective.LevelDescriptionOnly != null)
                    {
                        var t = _objectiveFactory.Create(presenter.SubtaskContainer, string.Empty);
                        t.Init(questObjective);
                    }
                }

                // Each button is linked vertically to the previous one; the first is given
                // explicit navigation mode and recorded as the first selectable.
                if (lastPresenter != null)
                {
                    _runtimeInputHandler.MapVerticalNavigation(lastPresenter.Button, presenter.Button);
                } else
                {
                    Navigation nav = presenter.Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    presenter.Button.navigation = nav;
                    _firstSelectable = presenter.Button.gameObject;
                }

                lastPresenter = presenter;

                presenter.OnClickHeader.Subscribe(_ => 
                {
                    ToggleQuest(presenter, questCopy.Id);
                });
            }

            // Built after every quest button exists, so navigation info covers the whole list.
            _gamepadNavService.CreateGamepadNavInfo(_scrollPanelPresenter.GetButtonContainer(), false, false, true, true, false, true, false, false);
        }

        void ToggleQuest(IQuestPresenter presenter, int questId)
        {
            presenter.Toggle();
            // Read after Toggle so the new expanded state is saved; the next Show passes it back
            // to Init.
            _toggledQuests[questId] = presenter.Expanded;
        }

        void SetUpScrollPanel()
        {
            // The scroll panel is parented under Director.SidePanel; Show fills it afterwards.
            var presenter = _scrollPanelFactory.Create(Director.SidePanel, string.Empty);
            presenter.Init();
            _scrollPanelPresenter = presenter;
            _runtimeInputHandler.SetBackAction(Hide);

            // Lets the scroll panel itself open or close the journal through these methods.
            _scrollPanelPresenter.SetToggleFunctions(Show, Hide);
            Director.StorePanel(_scrollPanelPresenter, PanelOrder.SidePanel);
        }

        public void Hide()
        {
            // Makes repeated Hide calls, such as from both the back action and the toggle, do
            // nothing once closed.
            if (!_currentlyOpen)
            {
                return;
            }

            _controllerService.DeactivateAndRemove(PanelType.Journal);

            // Director's side panel slot is cleared only while the presenter is not in the
            // destroyed-equals-null state.
            if (!_scrollPanelPresenter.Equals(null))
            {
                Director.ClearPassedPanel(PanelOrder.SidePanel);
            }

            _scrollPanelPresenter.Destroy();
            _currentlyOpen = false;

            // Keeps the game paused while any other panel remains open.
            if (Director.PanelsEmpty())
            {
                _gameState.GamePaused.SetValueAndForceNotify(false);
            }
        }
    }
}
