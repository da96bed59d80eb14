/*
 * Drives one selectable entry in a character creation list: Initialize fills its title,
 * description and help text from a branch and a description string, sets the icon and click
 * handler, and decides whether the button is interactable. Text containing the descriptive style
 * tag is split so the part before the first tag goes to the main description and the part after it
 * to the help line. Unity's event system calls OnSelect and OnDeselect to track focus, and the
 * owning presenter calls SelectedChoice, Deselect, RemoveHighlight and FinishAnimation to switch
 * highlight images and animator state. OnScreen only changes when OnScreenCheck is called.
 */
using System;
using System.Collections.Generic;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Candlelight.UI;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public class CharacterChoicePresenter : Presenter, ICharacterChoicePresenter, ISelectHandler, IDeselectHandler
    {
        [ReadOnly]
        public int BranchId;

        // cached vars
        private bool _disabled;
        private bool _currentlyOnScreen;

        public TextMeshProUGUI Subtitle;
        public TextMeshProUGUI Historytitle;
        public HyperText Subdescription;
        public HyperText Subhelptext;
        public Image Icon;
        public Button Button;
        private float _uiHeight;
        private bool _currentlySelected;
        public Animator Animator;
        public VerticalLayoutGroup VerticalLayoutGrp;
        /// <summary>
        /// Setting Disabled also sets the button's interactable flag to the opposite value, so the
        /// two stay in step when changed through this property.
        /// </summary>
        public bool Disabled
        {
            get { return _disabled; }
            set
            {
                Button.interactable = !value;
                _disabled = value;
            }
        }

        bool ICharacterChoicePresenter.OnScreen
        {
            get { return _currentlyOnScreen; }
        }

        Button ICharacterChoicePresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        bool ICharacterChoicePresenter.CurrentlySelected
        {
            get { return _currentlySelected; }
        }

        private BranchPresentation _theBranch;
        private Action _previousBackAction;
        private Button _modalCloseBtn;
        private GameObject _modalNavInfo;
        public SelectedObjGlowBehaviour ObjectGlowScript;
        public Image Selected;

        public string IconName;

        private IList<IDisposable> _disposables = new List<IDisposable>();

        public void Initialize(BranchPresentation theBranch, string description, Action onClick, Sprite icon, bool history = false, bool ambitionOverride = false)
        {
            // icon must be non-null, since its name is read before anything else.
            IconName = icon.name;
            _currentlySelected = false;

            _uiHeight = 0;

            BranchId = theBranch.Id;
            // History entries hide the subtitle and show the branch name as written in the history
            // title; other entries show the branch name upper-cased in the subtitle.
            if (history == true)
            {
                Subtitle.gameObject.SetActive(false);
                Historytitle.gameObject.SetActive(true);
            }
            else
            {
                Subtitle.text = theBranch.Name.ToUpper();
            }
            // Split keeps empty parts; e.g. "Bold. <style=\"descriptive\">Renown</style>" gives
            // "Bold. " and "Renown</style>", and the removed opening tag is put back in front of
            // the second part below.
            var descriptionSplit = description.Split(new string[]{ "<style=\"descriptive\">" }, StringSplitOptions.None);
            if (descriptionSplit.Length > 0)
            {
                if (history == true)
                {
                    Historytitle.text = theBranch.Name;
                    Subdescription.text = descriptionSplit[0];
                }
                else
                {
                    Subdescription.text = descriptionSplit[0];
                }
            }
            // Cleared first so an entry whose text has no style tag shows no help text.
            Subhelptext.text = string.Empty;
            if (descriptionSplit.Length > 1)
            {
                Subhelptext.text = "<style=\"descriptive\">" + descriptionSplit[1];
            }
            SetIcon(icon);
            Button.SetOnClick(onClick);

            // If ambition select, don't set locked
            if(ambitionOverride)
            {
                Disabled = false;
            }
            else
            {
                // Only non-ambition entries take the branch's lock state; a locked branch gets an
                // uninteractable button.
                Disabled = theBranch.IsLocked;
            }            

            // Added alongside the click action, so each click also plays the button sound.
            Button.onClick.AddListener(() =>
            {
               SfxService.Play(SfxService.SFXList.ButtonClick);
            });
            
            _theBranch = theBranch;
            
            // The glow is told whether the branch has any quality requirements; entries without a
            // glow component skip this.
            if(ObjectGlowScript != null)
            {
                ObjectGlowScript.Init(_theBranch.QualityRequirements.Count > 0, false);
            }
        }

        public void SetIcon(Sprite icon)
        {
            Icon.sprite = icon;
        }

        public Sprite ReturnIcon()
        {
            return Icon.sprite;
        }

        public int ReturnBranch()
        {
            return BranchId;
        }

        public void OnScreenCheck()
        {
            // Checks only the horizontal position, with both bounds exclusive, comparing the
            // transform's x against the screen width in pixels.
            _currentlyOnScreen = transform.position.x < Screen.width && transform.position.x > 0;
        }

        public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/Elements/CharacterChoicePresenter";

		/// <summary>
		/// Called by the EventSystem when this object gains focus; this is what CurrentlySelected
		/// reports.
		/// </summary>
		public void OnSelect(BaseEventData eventData)
        {
            _currentlySelected = true;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _currentlySelected = false;
        }
        
        public void FinishAnimation()
        {
            // Jumps straight to the animator state named Disabled.
            Animator.Play("Disabled");
        }

        public void RemoveHighlight()
        {
            ChangeAlpha(ObjectGlowScript.Glow, 0);
        }

        public void Deselect()
        {
            // Unlike RemoveHighlight, also hides the selected marker; both need ObjectGlowScript
            // to be assigned.
            ChangeAlpha(ObjectGlowScript.Glow, 0);
            ChangeAlpha(Selected, 0);
        }

        public void SelectedChoice()
        {
            ChangeAlpha(Selected, 1);
        }

        private void ChangeAlpha(Image image, float newAlpha)
        {
            // Image.color returns a Color struct copy, so the alpha is changed on the copy and
            // then assigned back.
            var tempColour = image.color;
            tempColour.a = newAlpha;
            image.color = tempColour;
        }

        public override void OnDestroy()
        {
            // Disposes everything registered, then replaces the list so a later call cannot
            // dispose the same items twice.
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();
            base.OnDestroy();
        }
    }
}
