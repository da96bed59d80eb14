/*
 * Shows one bazaar entry, either a prospect or a bargain, and handles its click, selection
 * tracking and requirement modal. Initialize must run first: it fills the name and text, builds
 * the requirement presenters, sets the locked state and wires the button. A click disables the
 * button, plays the claim animation and passes this entry to the caller's callback.
 * DisplayRequirementModal opens a modal with one focusable button per requirement and takes over
 * the back action. CloseModal gives the back action and selection back to what they were before.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Candlelight.UI;
using DG.Tweening;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.Storylets;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Sirenix.OdinInspector;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public class BazaarItemPresenter : Presenter, IBazaarItemPresenter
    {
        [Inject] private IPresenterFactory<IRequirementPresenter> _requirementFactory;

        [ReadOnly]
        public int BazaarItemId;
        
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;
        [Inject] private IPresenterFactory<IQualityInfoModalPresenter> _qualityInfoFactory;
        [Inject] private IPresenterFactory<IMenuButtonPresenter> _buttonFactory;
        [Inject] private IUIDirector _director;
        [Inject] private IGameState _gameState;

        /// <summary>
        /// Backing flag for Disabled. AcceptProspect turns the button off directly, so this flag
        /// can say enabled while the button is not interactable.
        /// </summary>
        private bool _disabled;
        /// <summary>
        /// Setting this also sets Button.interactable to the opposite value, so the flag and the
        /// button stay in step.
        /// </summary>
        public bool Disabled
        {
            get => _disabled;
            set
            {
                Button.interactable = !value;

                _disabled = value;
            }
        }

        public Animator SlideInAnimator;
        public Animator FaceAnimator;
        public Button Button;
        public Transform RequirementContainer;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Description;

        /// <summary>
        /// Set by Update from the EventSystem each frame, not by Unity select events.
        /// </summary>
        private bool _currentlySelected;

        public AudioClip ClickSFX;

        public List<IRequirementPresenter> RequirementPresenters;

        public SelectedObjGlowBehaviour GlowScript;

        private ProspectPresentation _prospectPres;

        private IBazaarPresenter _bazaarPres;

        /// <summary>
        /// Requirements the modal lists. Initialize resets this to an empty list, so it is never
        /// null after Initialize; a prospect end keeps it empty.
        /// </summary>
        private List<QRequirementPresentation> _requirements;
        /// <summary>
        /// Back action and selection saved when the modal opens and restored by CloseModal.
        /// </summary>
        private Action _previousBackAction;
        private Button _modalCloseBtn;
        GameObject _modalNavInfo;
        private IQualityInfoModalPresenter _modalPresenter;
        private GameObject _previouslySelected;
        /// <summary>
        /// Routes through Disabled so the button's interactable state changes along with the flag.
        /// </summary>
        bool IBazaarItemPresenter.IsDisabled
        {
            set => Disabled = value;
        }

        Button IBazaarItemPresenter.Button
        {
            get => Button;
            set => Button = value;
        }

        bool IBazaarItemPresenter.CurrentlySelected => _currentlySelected;

        /// <summary>
        /// Caller's handler for a click; AcceptProspect calls it with the bazaar, the stored
        /// prospect and this item.
        /// </summary>
        private Action<IBazaarPresenter, ProspectPresentation, IBazaarItemPresenter> _onClick;

        /// <summary>
        /// The isProspect flag picks which presentation supplies the id, name and text: the
        /// prospect when true, the bargain when false. The other argument is not read for those
        /// fields. isProspectEnd skips the requirements entirely and leaves the item enabled.
        /// </summary>
        public void Initialize(ProspectPresentation prospect, BargainPresentation bargain,
                               IBazaarPresenter bazaarPres, bool isProspect, bool isProspectEnd,
                               Action<IBazaarPresenter, ProspectPresentation, IBazaarItemPresenter> onProspectClick)
        {
            _requirements = new List<QRequirementPresentation>();
            
            if (prospect != null)
            {
                // If prospect is null, _prospectPres keeps its earlier value, which is null on a
                // new instance. That value is what the click callback receives for bargains.
                _prospectPres = prospect;
                
            }
            
            if (bazaarPres != null)
            {
                _bazaarPres = bazaarPres;
            }

            // When isProspect is true, prospect must be non-null because its Id is read here;
            // otherwise bargain must be non-null.
            BazaarItemId = isProspect == true ? prospect.Id : bargain.Id;

            Name.text = isProspect == true ? prospect.Name : bargain.Name;
            Description.text = isProspect == true ? prospect.Description : bargain.Teaser;
            _onClick = onProspectClick;
            // Clicking runs ProspectAccepted. The listener added at the end of this method also
            // plays the click sound on the same click.
            Button.SetOnClick(ProspectAccepted);
            
            RequirementPresenters = new List<IRequirementPresenter>();
            if (isProspect == true)
            {
                if (isProspectEnd == false)
                {
                    _requirements = prospect.QualityRequirements;
                    
                    // The gamepad tooltip adds the demand in bold after the description. For
                    // example, a demand of 5 gives the description, a blank line, then "Deliver 5
                    // to complete this prospect."
                    if (_gameState.GamepadActive.Value)
                    {
                        var bottomText = _prospectPres.Description + "\n\n <b>Deliver " + _prospectPres.Demand + " to complete this prospect.</b>";
                        Tooltip.Bind(Button.gameObject, _prospectPres.Name, bottomText);
                    }

                    foreach (var requirementPresentation in prospect.QualityRequirements)
                    {
                        var requirementPresenter = _requirementFactory.Create(RequirementContainer, string.Empty);
                        requirementPresenter.Initialize(requirementPresentation);

                        RequirementPresenters.Add(requirementPresenter);
                    }
                }
            }
            else
            {
                _requirements = bargain.QualityRequirements;
                
                foreach (var requirementPresentation in bargain.QualityRequirements)
                {
                    var requirementPresenter = _requirementFactory.Create(RequirementContainer, string.Empty);
                    requirementPresenter.Initialize(requirementPresentation);

                    RequirementPresenters.Add(requirementPresenter);
                }
            }

            // A prospect end is always enabled; every other entry uses its presentation's
            // IsLocked.
            if (isProspectEnd)
            {
                Disabled = false;
            }
            else
            {
                Disabled = isProspect ? prospect.IsLocked : bargain.IsLocked;
            }

            SlideInAnimator.SetBool("BazaarItemVisible", true);
            Button.onClick.AddListener(() =>
            {
                SfxService.PlaySelectSfx(ClickSFX, false);
            });
        }

        public void ProspectAccepted()
        {
            StartCoroutine(AcceptProspect());
        }

        public override string PrefabPath => "Prefabs/UI/Views/Bazaar/BazaarItemPresenter";

        /// <summary>
        /// Polls the EventSystem every frame instead of using select events. OnSelect repeats each
        /// frame while the button has focus; OnDeselect runs only on the first frame after focus
        /// leaves.
        /// </summary>
        void Update()
        {
            var currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;

            if (currentSelectedGameObject == Button.gameObject)
            {
                OnSelect();
            }
            else
            {
                if (_currentlySelected)
                {
                    OnDeselect();
                }
            }

        }

        public void OnSelect()
        {
            _currentlySelected = true;
        }

        public void OnDeselect()
        {
            _currentlySelected = false;
        }

        public void DisplayRequirementModal()
        {
            // Returns without opening anything when there are no requirements, as with a prospect
            // end.
            if (_requirements.Count <= 0)
            {
                return;
            }
            
            // Saved before anything else changes focus or the back action, so CloseModal can
            // restore them.
            _previouslySelected = EventSystem.current.currentSelectedGameObject;
            _previousBackAction = _runtimeInputHandler.ReturnBackAction();

            var modalPres = _qualityInfoFactory.Create(_director.Modal, string.Empty);
            // The modal body starts with the first requirement's tooltip; this index is safe
            // because of the empty check above.
            modalPres.Init("Requirements", _requirements[0].Tooltip);
            
            // The close button has navigation turned off and is hidden, so the modal is closed
            // through the back action set below.
            var closeBtn = _buttonFactory.Create(modalPres.ButtonContainer(), string.Empty);
            closeBtn.ButtonText = "Close";
            closeBtn.WhenClickButton.Subscribe(x => { CloseModal(); });
            var navCloseBtn = closeBtn.Button.navigation;
            navCloseBtn.mode = Navigation.Mode.None;
            closeBtn.Button.navigation = navCloseBtn;
            closeBtn.Button.gameObject.SetActive(false);
            
            var firstReq = true;

            IRequirementPresenter lastPresenter = null;
            string nextTooltipText = String.Empty;
            
            // Requirement buttons are built in reverse order. The first one built, the last
            // requirement, gets initial focus and explicit navigation; each later one is linked
            // sideways to the one built just before it.
            var reverseList = _requirements.AsEnumerable().Reverse().ToList();
            foreach (var reqPres in reverseList)
            {
                var requirementPresenter = _requirementFactory.Create(modalPres.RequirementContainer, string.Empty);
                requirementPresenter.InitializeForModal(reqPres);

                if (firstReq)
                {
                    _runtimeInputHandler.SetFirstSelected(requirementPresenter.Trans.gameObject);
                    firstReq = false;

                    var nav = requirementPresenter.Button.navigation;
                    nav.mode = Navigation.Mode.Explicit;
                    requirementPresenter.Button.navigation = nav;

                }
                else
                {
                    _runtimeInputHandler.MapHorizontalNavigation(lastPresenter.Button, requirementPresenter.Button);
                }

                // StoreButton runs one step late so each button is paired with its own tooltip.
                // For requirements A, B, C, built as C, B, A: C is stored while handling B, B
                // while handling A, and A after the loop, each with its own text.
                if (lastPresenter != null)
                {
                    modalPres.StoreButton(lastPresenter.Button, nextTooltipText);
                }

                nextTooltipText = reqPres.Tooltip;
                
                lastPresenter = requirementPresenter;

            }
            
            if (lastPresenter != null)
            {
                modalPres.StoreButton(lastPresenter.Button, nextTooltipText);
            }

            _modalCloseBtn = closeBtn.Button;
            _modalNavInfo = modalPres.NavInfo;

            // Back now closes this modal. SetupComplete is set only after every button has been
            // stored.
            _runtimeInputHandler.SetBackAction(CloseModal);
            modalPres.SetupComplete = true;
            
            _modalPresenter = modalPres;
            
        }

        /// <summary>
        /// Closes the modal, then hands back the saved back action and focus. It expects a modal to
        /// be open, since _modalPresenter is used without a check.
        /// </summary>
        private void CloseModal()
        {
            _modalCloseBtn = null;
            _modalPresenter.Close();
            _runtimeInputHandler.SetBackAction(_previousBackAction);
            _runtimeInputHandler.SetFirstSelected(_previouslySelected);

            _modalPresenter = null;
        }


        /// <summary>
        /// Turns off the button itself rather than Disabled, so the flag is left unchanged. It
        /// starts the claim animation and fires the click callback.
        /// </summary>
        private IEnumerator AcceptProspect()
        {
            Button.interactable = false;
            
            FaceAnimator.SetBool("ProspectClaimed", true);
            _onClick.Invoke(_bazaarPres, _prospectPres, this);

            // Waits about one second of unscaled time, so pausing or slowing the game's time scale
            // does not stretch the wait.
            var count = 0f;
            var total = 1f;
            while (count < total)
            {
                count += Time.unscaledDeltaTime;
                yield return null;
            }
        }

        public int ReturnBazaarItemId()
        {
            return BazaarItemId;
        }

    }
}
