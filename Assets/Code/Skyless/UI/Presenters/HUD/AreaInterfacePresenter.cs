/*
 * Drives the HUD area panel: a header with Stories and Shops tabs above two containers of
 * index-item buttons. SetupButtons resets the selection state and wires the tab clicks to
 * SelectionChange. It also subscribes to CannotChangeStorylet so both tabs are disabled while a
 * storylet is locked. AddItem creates an item presenter in the chosen container and routes its
 * clicks through ProcessAction. SelectionChange and ListToggle show one container and aim gamepad
 * focus and explicit navigation at its first child, while Update mirrors IsDocked onto the head
 * and location objects each frame.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class AreaInterfacePresenter : Presenter, IAreaInterfacePresenter
    {
        /// <summary>
        /// Creates the index-item presenters that AddItem places under the story or shop container.
        /// </summary>
        [Inject] private IPresenterFactory<IIndexItemPresenter> _indexPresenterFactory;
        [Inject] private IGameState _gameState;
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private IControllerService _controllerService;
        
        public GameObject HeadObj;
        public GameObject LocationObj;
        public Button StoriesBtn;
        public GameObject StoriesSelectedObj;
        public GameObject StoriesHighlightObj;
        public Button ShopsBtn;
        public GameObject ShopsSelectedObj;
        public GameObject ShopsHighlightObj;
        public Animator AreaListAnimator;
        public Animator HeaderAnimator;

        /// <summary>
        /// Starting value for Height, applied by the constructor; afterwards Height changes only
        /// through its public property.
        /// </summary>
        private const int DEFAULT_INDEX_HEIGHT = 5;
        
        private readonly List<IIndexItemPresenter> _indexItemPresenters;
        /// <summary>
        /// Holds the CannotChangeStorylet subscriptions made by SetupButtons; after disposal it is
        /// replaced with a new list, so each setup starts empty.
        /// </summary>
        private List<System.IDisposable> _disposables = new List<System.IDisposable>();

        public TextMeshProUGUI Title;
        public GameObject ScrollView;
        public Transform StoryButtonContainer;
        public Transform ShopButtonContainer;
        
        /// <summary>
        /// AddItem records the first story item's button here; SetupButtons resets it together with
        /// _prevButton and _firstBtnSetup.
        /// </summary>
        private Button _firstButton;
        private Button _prevButton;
        private bool _firstBtnSetup;
        /// <summary>
        /// Stored only when SetupButtons is asked to pulse; ProcessAction invokes it on the first
        /// item click while _currentlyPulsing is true.
        /// </summary>
        private System.Action _hasViewedAreaInterfaceCallback;
        private bool _currentlyPulsing;

        public AreaInterfacePresenter()
        {
            _indexItemPresenters = new List<IIndexItemPresenter>();
            Height = DEFAULT_INDEX_HEIGHT;
        }

        Button IAreaInterfacePresenter.StoryButton { get { return StoriesBtn; } set { StoriesBtn = value; } }
        Button IAreaInterfacePresenter.ShopButton { get { return ShopsBtn; } set { ShopsBtn = value; } }

        public List<IIndexItemPresenter> IndexItemPresenters { get { return _indexItemPresenters; } }
        public int Height { get; set; }

        /// <summary>
        /// Safe to call again: earlier subscriptions are disposed first, so repeated setups do not
        /// stack ToggleBtns handlers.
        /// </summary>
        public void SetupButtons(bool shouldPulse, System.Action hasViewedAreaInterfaceCallback)
        {
            _firstButton = null;
            _firstBtnSetup = false;
            _prevButton = null;

            StoriesBtn.SetOnClick(() => SelectionChange(true));
            ShopsBtn.SetOnClick(() => SelectionChange(false));

            if (_disposables.Count > 0)
            {
                _disposables.ForEach(x => x.Dispose());
            }

            _disposables = new List<System.IDisposable>();
            // Two filtered subscriptions split one boolean stream: true disables both tabs, false
            // re-enables them.
            _disposables.Add(_gameState.CannotChangeStorylet.Where(x => x == true).Subscribe(y => ToggleBtns(false)));
            _disposables.Add(_gameState.CannotChangeStorylet.Where(x => x == false).Subscribe(y => ToggleBtns(true)));

            if (shouldPulse)
            {
                _hasViewedAreaInterfaceCallback = hasViewedAreaInterfaceCallback;
                HeaderAnimator.SetBool("Pulsing", true);
                _currentlyPulsing = true;
            }
            else
            {
                HeaderAnimator.SetBool("Pulsing", false);
            }
        }

        private void ToggleBtns(bool available)
        {
            StoriesBtn.interactable = available;
            ShopsBtn.interactable = available;
        }

        public void SetTitle(string title)
        {
            Title.text = title;
        }

        /// <summary>
        /// The stories flag picks the visible container; each tab shows its Selected object when
        /// active and its Highlight object when not.
        /// </summary>
        public void SelectionChange(bool stories)
        {
            StoryButtonContainer.gameObject.SetActive(stories);
            StoriesSelectedObj.SetActive(stories);
            StoriesHighlightObj.SetActive(!stories);
        
            ShopButtonContainer.gameObject.SetActive(!stories);
            ShopsSelectedObj.SetActive(!stories);
            ShopsHighlightObj.SetActive(stories);

            // Focus moves only when the gamepad is active and no progression screen or modal is
            // open; it goes to the container's first child, or back to that same tab button when
            // the container is empty.
            if (_gameState.GamepadActive.Value && !_gameState.InCharacterProgression.Value && !_gameState.InModal)
            {
                if (stories)
                    _runtimeInputHandler.SetFirstSelected(StoryButtonContainer.childCount > 0 ? StoryButtonContainer.GetChild(0).gameObject : StoriesBtn.gameObject);
                else
                    _runtimeInputHandler.SetFirstSelected(ShopButtonContainer.childCount > 0 ? ShopButtonContainer.GetChild(0).gameObject : ShopsBtn.gameObject);
            }

            // Both tabs get explicit navigation: Stories goes right to Shops, Shops goes left to
            // Stories, and Down from either lands on the first Button inside the visible
            // container's first child, or nowhere if that container is empty.
            if (stories)
            {
                var storyFirstButton = StoryButtonContainer.childCount > 0 ? StoryButtonContainer.GetChild(0).GetComponentInChildren<Button>() : null;

                var StoryButtonNav = StoriesBtn.navigation;
                StoryButtonNav.mode = Navigation.Mode.Explicit;
                StoryButtonNav.selectOnRight = ShopsBtn;
                StoryButtonNav.selectOnDown = storyFirstButton;
                StoriesBtn.navigation = StoryButtonNav;
                var ShopButtonNav = ShopsBtn.navigation;
                ShopButtonNav.mode = Navigation.Mode.Explicit;
                ShopButtonNav.selectOnLeft = StoriesBtn;
                ShopButtonNav.selectOnDown = storyFirstButton;
                ShopsBtn.navigation = ShopButtonNav;
            }

            if (!stories)
            {
                var shopFirstButton = ShopButtonContainer.childCount > 0 ? ShopButtonContainer.GetChild(0).GetComponentInChildren<Button>() : null;

                var StoryButtonNav = StoriesBtn.navigation;
                StoryButtonNav.mode = Navigation.Mode.Explicit;
                StoryButtonNav.selectOnRight = ShopsBtn;
                StoryButtonNav.selectOnDown = shopFirstButton;
                StoriesBtn.navigation = StoryButtonNav;
                var ShopButtonNav = ShopsBtn.navigation;
                ShopButtonNav.mode = Navigation.Mode.Explicit;
                ShopButtonNav.selectOnLeft = StoriesBtn;
                ShopButtonNav.selectOnDown = shopFirstButton;
                ShopsBtn.navigation = ShopButtonNav;
            }
        }

        /// <summary>
        /// Polls IsDocked every frame but calls SetActive only when the head object's state
        /// disagrees with it.
        /// </summary>
        void Update()
        {
            if (_gameState.IsDocked.Value && !HeadObj.activeSelf)
            {
                HeadObj.SetActive(true);
                LocationObj.SetActive(true);
            }
            else if (!_gameState.IsDocked.Value && HeadObj.activeSelf)
            {
                HeadObj.SetActive(false);
                LocationObj.SetActive(false);
            }
        }

        /// <summary>
        /// A missing or destroyed animator counts as collapsed, so callers get false instead of an
        /// error.
        /// </summary>
        public bool IsExpanded()
        {
            if (AreaListAnimator == null || AreaListAnimator.Equals(null))
            {
                return false;
            }
            return AreaListAnimator.GetBool("Expanded");
        }

        /// <summary>
        /// Does nothing while a modal, chart, jettison dialog, progression screen or rename screen
        /// is open, or while the storylet is locked.
        /// </summary>
        public void ListToggle()
        {
            if (_gameState.InModal || _gameState.InChart || _gameState.InJettisonModal.Value || _gameState.InCharacterProgression.Value || _gameState.ShipRenameInterfaceOpen || _gameState.CannotChangeStorylet.Value)
            {
                return;
            }

            if (AreaListAnimator != null)
            {
                // Flips the Expanded parameter, then reads it back to decide where focus goes.
                var expanded = AreaListAnimator.GetBool("Expanded");
                AreaListAnimator.SetBool("Expanded", !expanded);

                //Change Controller focus for this panel
                if (AreaListAnimator.GetBool("Expanded"))
                {
                    // On expand, focus goes to the first child of the visible container; when that
                    // container is empty it falls back to the opposite tab button, unlike
                    // SelectionChange, which falls back to the same tab.
                    if (StoryButtonContainer.gameObject.activeSelf)
                        _runtimeInputHandler.SetFirstSelected(StoryButtonContainer.childCount > 0 ? StoryButtonContainer.GetChild(0).gameObject : ShopsBtn.gameObject);
                    else
                        _runtimeInputHandler.SetFirstSelected(ShopButtonContainer.childCount > 0 ? ShopButtonContainer.GetChild(0).gameObject : StoriesBtn.gameObject);
                }
                else
                {
                    // On collapse, choosing the selected element is left to the controller
                    // service.
                    _controllerService.SetFirstSelectable();
                }
            }
        }



        /// <summary>
        /// Each item is added to IndexItemPresenters in call order; order is only stored on the
        /// presenter, not used to sort here.
        /// </summary>
        public IIndexItemPresenter AddItem(int order, string text, System.Action action, bool hidden, bool stories)
        {
            var presenter = _indexPresenterFactory.Create(stories ? StoryButtonContainer : ShopButtonContainer, string.Empty);

            // When the story container holds at most one child after creation, the new item
            // becomes the Down target of both tabs and is kept as _firstButton; shop items never
            // change tab navigation here.
            if (stories && StoryButtonContainer.childCount <= 1)
            {
                var StoryButtonNav = StoriesBtn.navigation;
                StoryButtonNav.mode = Navigation.Mode.Explicit;
                StoryButtonNav.selectOnRight = ShopsBtn;
                StoryButtonNav.selectOnDown = presenter.Button;
                StoriesBtn.navigation = StoryButtonNav;
                var ShopButtonNav = ShopsBtn.navigation;
                ShopButtonNav.mode = Navigation.Mode.Explicit;
                ShopButtonNav.selectOnLeft = StoriesBtn;
                ShopButtonNav.selectOnDown = presenter.Button;
                ShopsBtn.navigation = ShopButtonNav;

                _firstButton = presenter.Button;
            }

            presenter.StoryBtn = stories;
            presenter.Order = order;
            presenter.Text = text;
            // Clicks go through ProcessAction instead of calling action directly, so the pulse
            // handling and the main-panel check apply.
            presenter.WhenClicked.Subscribe(x =>
            {
                ProcessAction(action);
            });
            IndexItemPresenters.Add(presenter);
            presenter.Hidden = hidden;

            return presenter;
        }

        /// <summary>
        /// The first click after a pulsing setup stops the header pulse and fires the viewed
        /// callback; the item's own action runs only while the main panel is open, otherwise the
        /// click just clears the pulse.
        /// </summary>
        private void ProcessAction(System.Action action)
        {
            if (_currentlyPulsing)
            {
                HeaderAnimator.SetBool("Pulsing", false);
                _currentlyPulsing = false;
                _hasViewedAreaInterfaceCallback?.Invoke();
            }
            if (_gameState.MainPanelOpen)
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// Releases the subscriptions, then destroys the GameObject unless Unity already reports it
        /// as destroyed.
        /// </summary>
        public override void Dispose()
        {
            if (_disposables.Count > 0)
            {
                _disposables.ForEach(x => x.Dispose());
            }
            _disposables = new List<System.IDisposable>();
            if (gameObject != null && !gameObject.Equals(null))
            {
                GameObject.Destroy(gameObject);
            }
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/AreaInterface/AreaInterface"; } }
    }
}
