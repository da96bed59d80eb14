/*
 * Shows the opening stage of a storylet, which is its description text and the container that
 * holds its branch presenters. It measures its height after forcing a layout rebuild and plays
 * description and branch slide-in animations. Initialize subscribes to the player's UISubmit key,
 * and the subscription is disposed when the object is destroyed. StorePanel hands over the branch
 * list that the submit handler searches for the currently selected branch and that Reset walks.
 */
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using Candlelight.UI;

    using global::Skyless.Assets.Code.Skyless.Game.PlayerInput;
    using global::Skyless.Assets.Code.Skyless.Game.Services;
    using global::Skyless.Assets.Code.Skyless.UI.BaseClasses;
    using global::Skyless.Assets.Code.Unity.Extensions.UI;

    using TMPro;

    using UniRx;

    using UnityEngine;
    using UnityEngine.UI;

    using Zenject;
    using global::Priderel.Presentation.PresentationData;

    public class StoryletInPresenter : Presenter, IStoryletInPresenter {
        #region Injected Dependencies

        [Inject] private IGameState _gameState;

        /// <summary>
        /// Supplies the key-down stream that BindKey filters for UISubmit.
        /// </summary>
        [Inject] private IPlayerInput _playerInput;

        #endregion

        #region Variable Declarations
        public HyperText Title;

        public TextMeshProUGUI Description;

        public RectTransform Branches;

        public Animator StoryAnimator;

        public RectTransform DescriptionRect;

        public bool ForceLayoutUpdate;

        private ScrollRect _scrollRect;

        /// <summary>
        /// Branch presenters supplied by StorePanel. This instance is what DisplayQualityModal and
        /// Reset walk.
        /// </summary>
        private List<IBranchPresenter> _itemPresenters = new List<IBranchPresenter>();

        private const float LERP_TIME = .06f;

        private int _currBtnIndex;

        private float _verticalPosition;

        private bool _firstFrame = true;

        /// <summary>
        /// The subscription made by BindKey. OnDestroy disposes it so the handler stops firing once
        /// this view is gone.
        /// </summary>
        private IDisposable _disposable;
        #endregion

        RectTransform IStoryletInPresenter.DescriptionRect
        {
            get { return this.DescriptionRect; }
            set { this.DescriptionRect = value; }
        }

        RectTransform IStoryletInPresenter.BranchContainer
        {
            get { return this.Branches; }
        }

        bool IStoryletInPresenter.ForceLayoutUpdate {
            get { return this.ForceLayoutUpdate; }
            set { this.ForceLayoutUpdate = value; }
        }

        /// <summary>
        /// Plain storage with no logic here. It only holds what callers set.
        /// </summary>
        public float HeightOfRemovedBranches { get; set; }

        public float HeightOfSelectedBranch { get; set; }

        public RectTransform SelectedBranch { get; set; }

        public override string PrefabPath {
            get { return "Prefabs/UI/Views/Storylet/StoryletIn"; }
        }

        /// <summary>
        /// Only the description is written, and the Title field is left as it is. Binding the key
        /// here means a view that was never initialized does not react to UISubmit.
        /// </summary>
        public void Initialize(EventPresentation eventPresentation) {
            this.Description.text = eventPresentation.Description;
            this.BindKey();
        }

        /// <summary>
        /// The root and branch layouts are rebuilt before they are read so the heights include
        /// content added this frame. The total is only the description height plus the branch
        /// container height.
        /// </summary>
        public float ReturnHeight() {
            var height = 0f;
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            if (DescriptionRect != null)
            {
                height += DescriptionRect.rect.height;
            }
            if (Branches != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(Branches);
                height += Branches.rect.height;
            }
            return height;
        }

        /// <summary>
        /// Starts the description fade and every branch's slide-in at the same moment, and returns
        /// without waiting for them.
        /// </summary>
        public void TriggerBranchesSlideIn(List<IBranchPresenter> branches)
        {
            // Play in animation.
            if (this.StoryAnimator != null) {
                this.StoryAnimator.Play("DescriptionFadeIn");
            }

            branches.ForEach(x => x.SlideBranchIn());
        }

        public void LogStoryletIn() {
            if (this.StoryAnimator != null) {
                this.StoryAnimator.SetTrigger("StoryLogged");
            }
        }

        /// <summary>
        /// The wait length is the SlideIn clip of the first branch's animator, and the coroutine
        /// yields once per frame until that time has passed. Unscaled delta time is used so the
        /// wait is not stretched or paused by Time.timeScale.
        /// </summary>
        private IEnumerator SlideBranchesIn(List<IBranchPresenter> branches) {
            // Play in animation.
            if (this.StoryAnimator != null) {
                this.StoryAnimator.Play("DescriptionFadeIn");
            }

            // Local cache for wait.
            float duration = branches.FirstOrDefault().Animator.runtimeAnimatorController.animationClips.FirstOrDefault(x => x.name == "SlideIn").length;

            // Play in animation for all branches.
            branches.ForEach(x => x.SlideBranchIn());

            // Wait for the slide in to finish.
            float cur = 0f;
            while (cur < duration) {
                cur += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        private void OnDestroy() {
            if (this._disposable != null) {
                this._disposable.Dispose();
            }
        }

        private void BindKey() {
            this._disposable =
                this._playerInput.WhenKeyDown.Where(x => x.Option == ControlOption.UISubmit).Subscribe(y => {
                    this.DisplayQualityModal();
                });
        }

        public void AddPreview(BranchPresentation item, System.Action onClick) {
        }


        /// <summary>
        /// The caller's list is stored by reference, not copied. The scroll position maps the
        /// button index onto a 0 to 1 range, with 1 at the top. For example, index 2 of 5 items
        /// gives 1 - 2/4 = 0.5.
        /// </summary>
        public void StorePanel(ChromelessScrollRect scrollRect, List<IBranchPresenter> items) {
            this._itemPresenters = new List<IBranchPresenter>();
            this._itemPresenters = items;
            this._verticalPosition = 1f - ((float)this._currBtnIndex / (float)(items.Count - 1));
            this._scrollRect = scrollRect;
        }

        public void Reset() {
            foreach (IBranchPresenter item in this._itemPresenters) {
                // Flipping activeSelf twice leaves each branch animator's object in its starting
                // state, but it passes through the opposite state on the way.
                item.Animator.gameObject.SetActive(!item.Animator.gameObject.activeSelf);
                item.Animator.gameObject.SetActive(!item.Animator.gameObject.activeSelf);
            }
        }

        private void Update() {
            if (!this._firstFrame) {
                this._firstFrame = true;

                foreach (IBranchPresenter item in this._itemPresenters) {
                    item.Animator.gameObject.SetActive(!item.Animator.gameObject.activeSelf);
                    item.Animator.gameObject.SetActive(!item.Animator.gameObject.activeSelf);
                }
            }

            // No input to do scrolling for.
            if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
            {
                return;
            }
        }

        private void DisplayQualityModal() {
            // Grab the branch presentation for getting quality icons and requirements.
            IBranchPresenter view = this._itemPresenters.FirstOrDefault(x => x.CurrentlySelected);

            Debug.Log("Display called count: " + this._itemPresenters.Count);

            if (view != null) {
                Debug.Log("Not Null!!!!!!");
                view.DisplayRequirementModal();
            }
        }
    }
}
