/*
 * Shows a twist storylet with a title, a description and an image repeated in an upper and a lower
 * slot. It creates branch presenters inside BodyContainer and tracks them in a list. After a
 * choice, DeleteAllExcept hides every branch but the chosen one, and Continue asks the storylet
 * controller for the available storylets before destroying this view. Initialize must run before
 * CreateBranch, because Initialize creates the list.
 */
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets {
    using System.Collections.Generic;
    using System.Linq;

    using Candlelight.UI;

    using global::Skyless.Assets.Code.Skyless.UI.BaseClasses;
    using global::Skyless.Assets.Code.Skyless.UI.Interfaces;
    using global::Skyless.Assets.Code.Skyless.Utilities;

    using UnityEngine;
    using UnityEngine.UI;

    using Zenject;
    using global::Priderel.Presentation.PresentationData;

    public class StoryletTwistPresenter : Presenter, IStoryletTwistPresenter {
        #region Injected Dependencies

        /// <summary>
        /// Creates each branch presenter, parented to BodyContainer.
        /// </summary>
        [Inject] private IPresenterFactory<IBranchPresenter> _presenterFactory;

        /// <summary>
        /// Continue calls this to move the game on before this view is destroyed.
        /// </summary>
        [Inject] private IStoryletController _storyletController;

        #endregion

        #region Variable Declarations
        public HyperText Title;

        public HyperText Description;

        public Transform BodyContainer;

        public GameObject ButtonContainer;

        public List<IBranchPresenter> BranchPresenters;

        public Image UpperImage;

        public Image LowerImage;
        #endregion

        /*============================================================================*/
        // @PROPERTIES
        /*============================================================================*/

        public override string PrefabPath {
            get { return "Prefabs/UI/Views/Storylet/StoryletTwist"; }
        }

        /*============================================================================*/
        // @PUBLIC
        /*============================================================================*/

        public void Initialize(EventPresentation eventPresentation) {
            this.BranchPresenters = new List<IBranchPresenter>();
            this.Title.text = eventPresentation.Name;
            this.Description.text = eventPresentation.Description;
            // The event's single image name is used for both the upper and the lower image.
            this.SetImages(eventPresentation.Image, eventPresentation.Image);
        }

        /// <summary>
        /// The presenter is recorded in BranchPresenters so DeleteAllExcept can later hide it, and
        /// it is returned to the caller.
        /// </summary>
        public IBranchPresenter CreateBranch(BranchPresentation item) {
            IBranchPresenter branchPresenter = this._presenterFactory.Create(this.BodyContainer);
            this.BranchPresenters.Add(branchPresenter);
            return branchPresenter;
        }

        public void DeleteAllExcept(IBranchPresenter except) {
            // The other branches are deactivated, not destroyed. The list then keeps only the
            // chosen branch, or becomes empty if that branch was never in it.
            List<IBranchPresenter> except2 = this.BranchPresenters.Where(x => x != except).ToList();

            foreach (IBranchPresenter item in except2) {
                item.SetActive(false);
            }

            // Except has set semantics, so any duplicate entries are dropped as well.
            this.BranchPresenters = this.BranchPresenters.Except(except2).ToList();
        }

        public Transform FetchContentTransform() {
            return this.BodyContainer;
        }

        public void UnhideContinueButton() {
            this.ButtonContainer.SetActive(true);
        }

        public void Continue() {
            // The controller is called before Destroy, while this presenter still exists.
            this._storyletController.AvailableStorylets();
            this.Destroy();
        }

        public void SetImages(string upper, string lower) {
            // Both sprites are looked up at the Normal icon size.
            this.UpperImage.sprite = ImageHelper.GetIcon(upper, IconSize.Normal);
            this.LowerImage.sprite = ImageHelper.GetIcon(lower, IconSize.Normal);
        }
    }
}
