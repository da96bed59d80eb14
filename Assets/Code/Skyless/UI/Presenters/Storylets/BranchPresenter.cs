/*
 * Presents one storylet branch as a selectable card. Initialize fills in the name and description,
 * builds a challenge presenter when the branch has exactly one challenge, builds one requirement
 * presenter per quality requirement, and wires the button to the click callback. Clicks pass
 * through TriggerOnClick, which acts only while the card is on screen in the story panel's scroll
 * rect. After a choice, ShowChallengeResult plays the outcome animation and sound, waits, and then
 * hands control back through two callbacks. DisplayRequirementModal opens a requirements modal
 * that takes over the back action until CloseModal restores it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Priderel.Presentation.PresentationData.ResultMessages;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Colors;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UnityEngine.SceneManagement;
using Zenject;
using ModestTree;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class BranchPresenter : Presenter, IBranchPresenter, ISelectHandler, IDeselectHandler
    {
        [Inject] private readonly IPresenterFactory<IChallengePresenter> _challengeFactory;
        [Inject] private readonly IPresenterFactory<IRequirementPresenter> _requirementFactory;
        [Inject] private readonly IPresenterFactory<IQualityInfoModalPresenter> _qualityInfoFactory;
        [Inject] private readonly IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        [Inject] private readonly IUIDirector _director;
        [Inject] private readonly IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private readonly IGamepadNavService _gamepadNavService;
        [Inject] private readonly IGameState _gameState;

        [ReadOnly]
        public int BranchId;
        private bool _disabled;
        /// <summary>
        /// Setting true makes the button non-interactable and fires the Disabled animator trigger.
        /// Setting false only restores interactability; no trigger undoes the animation.
        /// </summary>
        public bool Disabled
        {
            get{ return _disabled; }
            set
            {
                Button.interactable = !value;
                if(value)
                {
                    Animator.SetTrigger("Disabled");
                }
                _disabled = value;
            }
        }

        private Vector2 _sizeDelta = new Vector2(0, 0);

        public Button Button;
        /// <summary>
        /// Holds the largest rect height seen since Initialize reset it to 0. Update only lets it
        /// grow, and it is exposed as UiHeight.
        /// </summary>
        private float _uiHeight;
        Button IBranchPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }
        float IBranchPresenter.UiHeight
        {
            get { return _uiHeight; }
        }

        /// <summary>
        /// Mirrors whether the EventSystem currently has this branch's button selected. Update
        /// re-polls it every frame.
        /// </summary>
        private bool _currentlySelected;
        bool IBranchPresenter.CurrentlySelected
        {
            get { return _currentlySelected; }
        }

        public GameObject ChallengeContainer;
        public Transform RequirementContainer;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Description;
        public Animator Animator;
        public Animator BranchSlideInAnimator;
        public AudioClip ClickSFX;

        private const string SUCCESS_TRIGGER = "ChallengeSuccess";
        private const string COMPROMISED_TRIGGER = "ChallengeCompromised";
        private const string FAIL_TRIGGER = "ChallengeFail";

        Animator IBranchPresenter.Animator { get { return Animator; } }
        Animator IBranchPresenter.BranchSlideInAnimator { get { return BranchSlideInAnimator; } }

        public IChallengePresenter ChallengePresenter;
        public List<IRequirementPresenter> RequirementPresenters = new List<IRequirementPresenter>();
        public VerticalLayoutGroup VerticalLayoutGrp;
        public VerticalLayoutGroup LayoutGrp;
        public RectTransform ContainerRect;

        RectTransform IBranchPresenter.ContainerRect
        {
            get { return ContainerRect; }
            set { ContainerRect = value; }
        }

        private BranchPresentation _theBranch;
        /// <summary>
        /// Holds the back action that was active before the requirement modal opened.
        /// SetBackAfterDelay puts it back and then clears it.
        /// </summary>
        private Action _previousBackAction;

        private IQualityInfoModalPresenter _modalPresenter;
        private Button _modalCloseBtn;
        private GameObject _modalNavInfo;

        public SelectedObjGlowBehaviour ObjectGlowScript;

        private bool _updatingSizeDelta;
        private float _sizeDeltaY;
        private bool _markedForRemoval;
        bool IBranchPresenter.MarkedForRemoval { get{ return _markedForRemoval;} set{ _markedForRemoval=value;} }

        public override string PrefabPath { get { return "Prefabs/UI/Views/Storylet/BranchPresenter"; } }

        /// <summary>
        /// Holds the gamepad-state subscriptions made in Initialize; OnDestroy disposes them.
        /// </summary>
        private IList<IDisposable> _disposables = new List<IDisposable>();

        private IStoryPanelPresenter _storyletPanel;

        private Action _onClick;

        /// <summary>
        /// Must run before the card is used, because TriggerOnClick, DisplayRequirementModal and
        /// the glow script all read state set here. A branch with zero or several challenges gets
        /// no challenge presenter, and its ChallengeContainer is left as the prefab has it.
        /// </summary>
        public void Initialize(BranchPresentation theBranch, Action onClick, IStoryPanelPresenter storyletPanel)
        {
            _storyletPanel = storyletPanel;
            _onClick = onClick;

            _updatingSizeDelta = false;

            this._currentlySelected = false;
            this._uiHeight = 0;
            BranchId = theBranch.Id;
            Name.text = theBranch.Name;
            Description.text = theBranch.Description;
            Button.SetOnClick(TriggerOnClick);

            if(theBranch.Challenges.Count == 1)
            {
                ChallengeContainer.SetActive(true);
                ChallengePresenter = _challengeFactory.Create(ChallengeContainer.transform, String.Empty);
                var theChallenge = theBranch.Challenges.First<ChallengePresentation>();
                ChallengePresenter.Initialize(theChallenge);
            }
            // Each call creates a fresh list, so requirement presenters from an earlier Initialize
            // are no longer tracked here.
            RequirementPresenters = new List<IRequirementPresenter>();

            foreach(var requirement in theBranch.QualityRequirements)
            {
                var presenter = _requirementFactory.Create(RequirementContainer, String.Empty);
                presenter.Initialize(requirement);
                RequirementPresenters.Add(presenter);
            }

            // Locked branches start disabled through the Disabled setter, which also fires the
            // Disabled animation.
            Disabled = theBranch.IsLocked;
            _theBranch = theBranch;
            if(ObjectGlowScript != null)
            {
                ObjectGlowScript.Init ((_theBranch.QualityRequirements.Count > 0),true);
            }

            // Together, the two filtered subscriptions call ToggleCloseBtn for every GamepadActive
            // value, true or false.
            _disposables.Add(_gameState.GamepadActive.Where(x => x).Subscribe(y => ToggleCloseBtn()));
            _disposables.Add(_gameState.GamepadActive.Where(x => !x).Subscribe(y => ToggleCloseBtn()));
        }

        /// <summary>
        /// Clicks are ignored while the panel's scroll rect reports this card's position as off
        /// screen. The click sound plays only when a callback is set, and only after that callback
        /// has run.
        /// </summary>
        private void TriggerOnClick()
        {
            if(_storyletPanel.ScrollRect.ItemOnScreen(gameObject.transform.position))
            {
                if(_onClick != null)
                {
                    _onClick();
                    SoundEffectsHandler.PlaySelectSfx(ClickSFX);
                }
            }
        }

        /// <summary>
        /// The current sizeDelta is captured before the layout group stops controlling child height
        /// and is then written back, so the container keeps its present size. The immediate rebuild
        /// applies the change this frame rather than at the next layout pass.
        /// </summary>
        public void RemoveHeightRestriction()
        {
            var size = ContainerRect.sizeDelta;
            LayoutGrp.childControlHeight = false;
            ContainerRect.sizeDelta = size;
            LayoutRebuilder.ForceRebuildLayoutImmediate(Trans);
        }

        /// <summary>
        /// Takes the chosen branch out of gamepad navigation and input, and switches the animator
        /// to its ChosenBranch state.
        /// </summary>
        public void LoggedBranch ()
        {
            var nav = Button.navigation;
            nav.mode = Navigation.Mode.None;
            Button.navigation = nav;
            Button.interactable = false;
            Animator.SetBool("ChosenBranch", true);
        }
        public void SlideBranchIn()
        {
            if(BranchSlideInAnimator != null)
            {
                BranchSlideInAnimator.SetBool("SlideIn", true);
            }
        }
        /// <summary>
        /// Starts WaitAndUpdate as a coroutine through UniRx.
        /// </summary>
        public void Ready()
        {
            var actDelayHoldover = Observable.FromCoroutine(() => this.WaitAndUpdate()).Subscribe();
        }

        /// <summary>
        /// Waits for the end of two frames, then disables the slide-in animator, which stops it
        /// from driving the card from then on.
        /// </summary>
        IEnumerator WaitAndUpdate()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            BranchSlideInAnimator.enabled = false;
        }


        public int ReturnBranch()
        {
            return BranchId;
        }
        public void SetSelected(bool isSelected)
        {

        }

        /// <summary>
        /// Runs every frame: tracks the tallest height, applies any pending container height, and
        /// refreshes the selection flag.
        /// </summary>
        private void Update()
        {
            // Update height
            if(this._uiHeight <= 0 || this.Trans.rect.height > this._uiHeight)
            {
                // Once set, the stored height only grows: heights 40, 60 and then 50 leave it at
                // 60. A zero or negative stored value takes whatever the rect reports.
                this._uiHeight = this.Trans.rect.height;
            }

            if(_updatingSizeDelta)
            {
                _sizeDelta = new Vector2(_sizeDelta.x, _sizeDeltaY);
                ContainerRect.sizeDelta = _sizeDelta;
                if(_sizeDeltaY <= 0)
                {
                    _updatingSizeDelta = false;
                }
            }

            // Polls the EventSystem instead of relying only on select and deselect events, so the
            // flag follows the current selection however it changed.
            if(EventSystem.current.currentSelectedGameObject == this.Button.gameObject)
            {
                OnSelect(null);
            }
            else
            {
                OnDeselect(null);
            }
        }


        /// <summary>
        /// Coroutine that runs after a choice resolves. Only the first DifficultyResultPresentation
        /// counts, and a compromised success uses its own trigger and the partial-fail sound. With
        /// a difficulty message it waits one second of unscaled time, so Time.timeScale does not
        /// stretch the wait; without one it goes straight to the callbacks. The callback always
        /// runs before finishClearingBranches, which receives the branches to remove and the chosen
        /// index unchanged.
        /// </summary>
        public IEnumerator ShowChallengeResult(IEnumerable<IResultPresentation> messages, bool isCompromisedSuccess,
            Action callback, Action<IEnumerable<IBranchPresenter>, int> finishClearingBranches, IEnumerable<IBranchPresenter> branchesToRemove, int selectedBranchIndex)
        {
            var message = messages.OfType<DifficultyResultPresentation>().FirstOrDefault();

            if(message != null)
            {
                if(message.Succeeded)
                {
                    Animator.SetTrigger(isCompromisedSuccess ? COMPROMISED_TRIGGER : SUCCESS_TRIGGER);
                    SoundEffectsHandler.Play(isCompromisedSuccess ? SoundEffectsHandler.SFXList.ChallengePartialFail : SoundEffectsHandler.SFXList.ChallengeSuccess);
                }
                else
                {
                    Animator.SetTrigger(FAIL_TRIGGER);
                    SoundEffectsHandler.Play(SoundEffectsHandler.SFXList.ChallengeFail);
                }


                float cur = 0f;
                float dur = 1f;

                // Example: at 60 fps unscaledDeltaTime is about 0.0167, so the loop yields for
                // roughly 60 frames.
                while(cur < dur)
                {
                    cur += Time.unscaledDeltaTime;
                    yield return null;
                }
            }

            callback();
            finishClearingBranches(branchesToRemove, selectedBranchIndex);
        }

        public void OnSelect (BaseEventData eventData)
        {
            _currentlySelected = true;
        }

        public void OnDeselect (BaseEventData eventData)
        {
            _currentlySelected = false;
        }

        /// <summary>
        /// Does nothing for a branch without quality requirements. Otherwise it saves the current
        /// back action, builds the modal under the director's modal root titled with the first
        /// requirement's tooltip, and adds one requirement button per requirement in reverse order.
        /// CloseModal then becomes the back action until the modal closes.
        /// </summary>
        public void DisplayRequirementModal()
        {
            if(_theBranch.QualityRequirements.Count <= 0)
            {
                return;
            }
            UnityEngine.Debug.Log("Store back action");
            _previousBackAction = _runtimeInputHandler.ReturnBackAction();
            var modalPresenter = _qualityInfoFactory.Create(_director.Modal, String.Empty);

            modalPresenter.Init("Choice Requirements", _theBranch.QualityRequirements[0].Tooltip);

            // The close button is left out of navigation and starts hidden; ToggleCloseBtn shows
            // it only while no gamepad is active.
            IMenuButtonPresenter closeButton = _buttonFactory.Create(modalPresenter.ButtonContainer(), String.Empty);
            closeButton.ButtonText = "Close";
            closeButton.WhenClickButton.Subscribe(x => CloseModal());
            var nav = closeButton.Button.navigation;
            nav.mode = Navigation.Mode.None;
            closeButton.Button.navigation = nav;

            closeButton.Button.gameObject.SetActive(false);

            bool first = true;
            IRequirementPresenter presenter = null;

            var tip = string.Empty;

            // The reversed copy makes the last requirement the first button, which receives the
            // initial selection.
            var QR = _theBranch.QualityRequirements.AsEnumerable().Reverse().ToList<QRequirementPresentation>();
            foreach (var reversed in QR)
            {
                var newPresenter = _requirementFactory.Create(modalPresenter.RequirementContainer, string.Empty);

                newPresenter.InitializeForModal(reversed);

                if (first)
                {
                    _runtimeInputHandler.SetFirstSelected(newPresenter.Trans.gameObject);
                    first = false;
                    var navi = newPresenter.Button.navigation;
                    navi.mode = Navigation.Mode.Explicit;
                    newPresenter.Button.navigation = navi;
                }
                else
                {
                    // Links the previous and new buttons for left and right movement; presenter is
                    // already set here because the first pass took the other branch.
                    _runtimeInputHandler.MapHorizontalNavigation(presenter.Button, newPresenter.Button);
                }
                // Each button is stored one pass late, together with the tooltip saved on its own
                // pass. For requirements A, B and C the order is C, B, A: the pass for B stores C
                // with C's tooltip, the pass for A stores B, and the store after the loop adds A
                // with A's tooltip.
                if(presenter != null)
                {
                    modalPresenter.StoreButton(presenter.Button, tip);
                }
                tip = reversed.Tooltip;
                presenter = newPresenter;
            }

            if(presenter != null)
            {
                modalPresenter.StoreButton(presenter.Button, tip);
            }

            _modalCloseBtn = closeButton.Button;
            _modalNavInfo = modalPresenter.NavInfo;
            _runtimeInputHandler.SetBackAction(CloseModal);
            modalPresenter.SetupComplete = true;
            _modalPresenter = modalPresenter;
        }

        /// <summary>
        /// Swaps between mouse and gamepad affordances: the close button shows without a gamepad,
        /// and the navigation hint shows with one. Either is skipped while null, and CloseModal
        /// clears only the close button.
        /// </summary>
        private void ToggleCloseBtn()
        {
            if(_modalCloseBtn != null){
                _modalCloseBtn.gameObject.SetActive(!_gameState.GamepadActive.Value);
            }
            if(_modalNavInfo != null){
                _modalNavInfo.SetActive(_gameState.GamepadActive.Value);
            }
        }

        /// <summary>
        /// Disposes the gamepad subscriptions before the base teardown, so no further GamepadActive
        /// value reaches ToggleCloseBtn.
        /// </summary>
        public override void OnDestroy()
        {
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();
            base.OnDestroy();
        }

        public void DestroyBranch()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Closes the modal and returns selection to this branch's button. When a back action was
        /// saved, it is restored by SetBackAfterDelay about 0.1 seconds later rather than
        /// immediately.
        /// </summary>
        private void CloseModal()
        {
            _modalCloseBtn = null;
            _modalPresenter.Close();
            _runtimeInputHandler.SetFirstSelected(Button.gameObject);
            _modalPresenter = null;
            if(_previousBackAction != null)
            {
                StartCoroutine(SetBackAfterDelay());
            }
        }

        /// <summary>
        /// Counts unscaled time, so the 0.1 second delay still passes when Time.timeScale is 0.
        /// </summary>
        private IEnumerator SetBackAfterDelay()
        {
            float cur = 0f;
            float dur = 0.1f;

            while(cur < dur)
            {
                cur += Time.unscaledDeltaTime;
                yield return null;
            }
            _runtimeInputHandler.SetBackAction(_previousBackAction);
            _previousBackAction = null;
        }
    }
}
