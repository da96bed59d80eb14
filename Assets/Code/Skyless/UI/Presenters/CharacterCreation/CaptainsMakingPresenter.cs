/*
 * Builds the origin choice screen in character creation: a horizontally scrolled row of choice
 * presenters, one per branch. Init must run before AddChoice, since AddChoice asks the creation
 * presenter for icons. Picking a choice records BranchId, updates the origin icon and calls the
 * caller's callback. Random only sets BranchId. The scroll eases each frame toward
 * _horizontalPosition; the arrow buttons and, with a gamepad, the focused choice move that target
 * between 0 and ReturnNormalisedPosition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Unity.Extensions.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CaptainsMakingPresenter : Presenter, ICaptainsMakingPresenter
    {
        [Inject]
        private readonly IPresenterFactory<ICharacterChoicePresenter> _choicePresenterFactory;
        
        [Inject]
        private readonly IRandomUtility _randomUtility;
        
        [Inject]
        private readonly IRuntimeInputHandler _runtimeInputHandler;
        
        [Inject]
        private readonly IGameState _gameState;
        
        public Transform ViewportContent;

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CaptainsMaking";

        private List<ICharacterChoicePresenter> _choicePresenters;
        private ICharacterChoicePresenter _choice;
        private ICharacterCreationPresenter _creationPresenter;
        private string _panelDescription;

        /// <summary>
        /// Branches keyed by id. Dictionary.Add throws on a duplicate id, so each branch can be
        /// added once.
        /// </summary>
        private readonly Dictionary<int, BranchPresentation> _branches = 
            new Dictionary<int, BranchPresentation>();

        private Action<BranchPresentation, ICharacterChoicePresenter> _choiceAction;

        /// <summary>
        /// Null until a choice is clicked or Random runs.
        /// </summary>
        public Nullable<int> BranchId { get; private set; }

        public Button RightArrowBtn;
        public Button LeftArrowBtn;

        /// <summary>
        /// Puts this panel's description back into the shared description text each time the panel
        /// is enabled after Init.
        /// </summary>
        private void OnEnable()
        {
            if (_creationPresenter != null)
            {
                _creationPresenter.PanelDescription.text = _panelDescription;
            }
        }

        public ChromelessScrollRect ScrollRect;

        /// <summary>
        /// Each frame the scroll moves by unscaledDeltaTime / 0.25 of the remaining distance. At 60
        /// fps that is about 0.067, so roughly 6.7% per frame.
        /// </summary>
        const float LERP_TIME = 0.25f;
        private float _horizontalPosition;

        private int _itemCount;

        /// <summary>
        /// Set to true when the last choice is on screen and false when the first is; if both are
        /// visible, the last check wins.
        /// </summary>
        private bool _positionedRight;
        public void Init(
            ICharacterCreationPresenter creationPresenter, 
            string panelDescription)
        {
            _creationPresenter = creationPresenter;
            _panelDescription = panelDescription;
            _horizontalPosition = 0.0f;

            RightArrowBtn.onClick.AddListener(SlideRight);
            LeftArrowBtn.onClick.AddListener(SlideLeft);

            RightArrowBtn.gameObject.SetActive(true);
            LeftArrowBtn.gameObject.SetActive(false);
            _itemCount = 0;
            _positionedRight = false;
        }

        /// <summary>
        /// Sets the target to the far right and takes one easing step; Update carries on the rest.
        /// </summary>
        private void SlideRight()
        {
            _horizontalPosition = ReturnNormalisedPosition();
            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition, _horizontalPosition, Time.unscaledDeltaTime / LERP_TIME);
        }

        private void SlideLeft()
        {
            _horizontalPosition = 0f;
            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition, _horizontalPosition, Time.unscaledDeltaTime / LERP_TIME);
        }

        /// <summary>
        /// With a gamepad, keeps the focused choice visible. If it is off screen, the view slides
        /// toward whichever end the view has not reached yet. The arrow visibility is then
        /// refreshed: left shows only at the far right target, and right shows only at 0.
        /// </summary>
        private void Update()
        {
            if (_choicePresenters.Count > 0 && _gameState.GamepadActive.Value)
            {
                _choicePresenters.ForEach(x => x.OnScreenCheck());
                
                if (_choicePresenters[0].OnScreen == true)
                {
                    _positionedRight = false;
                }

                if (_choicePresenters[_choicePresenters.Count - 1].OnScreen == true)
                {
                    _positionedRight = true;
                }
                
                var activeChoice = _choicePresenters.FirstOrDefault(x => x.CurrentlySelected);

                if (activeChoice != null)
                {
                    if (activeChoice.OnScreen == false)
                    {
                        if (_horizontalPosition < 1f && _positionedRight == false)
                        {
                            SlideRight();
                        }                
                        else if (_horizontalPosition > 0f && _positionedRight == true)
                        {
                            SlideLeft();
                        }
                    }                    
                }
            }
            
            LeftArrowBtn.gameObject.SetActive(_horizontalPosition >= ReturnNormalisedPosition());
            RightArrowBtn.gameObject.SetActive(_horizontalPosition <= 0f); 
            ScrollRect.horizontalNormalizedPosition = Mathf.Lerp(ScrollRect.horizontalNormalizedPosition, _horizontalPosition, Time.unscaledDeltaTime / LERP_TIME);
        }

        /// <summary>
        /// The child count is read once, while it is still zero, and then reused. With 4 children
        /// the step is 0.25, and the result is 1 + 0.25 × 2.5 = 1.625.
        /// </summary>
        public float ReturnNormalisedPosition()
        {
            if (_itemCount == 0)
            { _itemCount =ScrollRect.content.gameObject.transform.childCount; }
            float normalisedIncrement = 1.0f / _itemCount;
            float value = 1.0f + normalisedIncrement * 2.5f; 
            return value;
        }

        /// <summary>
        /// Creates the list on first use. Each call replaces _choiceAction, so the callback from
        /// the last call handles clicks on every choice.
        /// </summary>
        public void AddChoice(BranchPresentation branch,
            Action<BranchPresentation, ICharacterChoicePresenter> choiceSelected)
        { 
            if (_choicePresenters == null)
            {
                _choicePresenters = new List<ICharacterChoicePresenter>();
            }

            _choiceAction = choiceSelected;
            _branches.Add(branch.Id, branch);
            var choicePres = _choicePresenterFactory.Create(ViewportContent, string.Empty);
            choicePres.Initialize(branch, branch.Description, 
                () =>
                {
                    // The click sets BranchId before OnChoice runs, so the callback can already
                    // read the chosen id.
                    BranchId = branch.Id;
                    OnChoice(branch, choicePres);
                }, _creationPresenter.ReturnIcon(branch.Name), false, false);
            _choicePresenters.Add(choicePres);
        }

        /// <summary>
        /// Needs at least two choices, because it reads index 1 and Count-2. Only the first and
        /// last buttons get explicit navigation; both move down to randomBtn, and they point right
        /// and left into the row. The middle buttons keep their current navigation.
        /// </summary>
        public void SetupChoiceNav(Button randomBtn)
        {
            var firstNav = _choicePresenters[0].Button.navigation; 
            firstNav.mode = Navigation.Mode.Explicit;
            firstNav.selectOnDown = randomBtn;
            firstNav.selectOnRight = _choicePresenters[1].Button;
            _choicePresenters[0].Button.navigation = firstNav;
            
            var lastNav = _choicePresenters[_choicePresenters.Count-1].Button.navigation; 
            lastNav.mode = Navigation.Mode.Explicit;
            lastNav.selectOnDown = randomBtn;
            lastNav.selectOnLeft = _choicePresenters[_choicePresenters.Count-2].Button;
            _choicePresenters[_choicePresenters.Count-1].Button.navigation = lastNav;
        }

        private void OnChoice(BranchPresentation currBranch, ICharacterChoicePresenter choicePres)
        {
            _creationPresenter.OriginChoice.SetIcon(choicePres.ReturnIcon());
            _choiceAction.Invoke(currBranch, choicePres);
        }

        public void SetFirstBranch()
        {
            _runtimeInputHandler.SetFirstSelected(_choicePresenters[0].Trans.gameObject);
        }

        /// <summary>
        /// Marks one choice as selected and finishes its animation, then deselects every other
        /// choice.
        /// </summary>
        public void SetSelectedBranch(ICharacterChoicePresenter choicePres)
        {
            _choice = choicePres;
            _choice.SelectedChoice();
            _choice.FinishAnimation();

            foreach (var nonSel in _choicePresenters.Where(x => x != _choice))
            {
                nonSel.Deselect();
            }
        }

        /// <summary>
        /// Ignores both arguments and focuses the first choice, the same as SetFirstBranch.
        /// </summary>
        public override void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
        {
            _runtimeInputHandler.SetFirstSelected(_choicePresenters[0].Trans.gameObject);
        }

        /// <summary>
        /// Picks a branch id through the random utility without calling the choice callback or
        /// changing the icons.
        /// </summary>
        public void Random()
        {
            BranchId = _randomUtility.RandomTake(_branches.Keys.ToList());
        }
    }
}
