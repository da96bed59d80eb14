/*
 * Base presenter for a full-height scrolling panel with a title, description, content area, button
 * containers and a close button. Interface members expose the scroll rect, the footer container
 * and the close-click stream to whatever drives the panel. The Title and Description setters hide
 * their text objects when given an empty value. RightHandFullScrollPanelPresenter and
 * StoryPanelPresenter derive from it and read ScrollRect for controller scrolling.
 */
using Skyless.Assets.Code.Unity.Extensions.UI;
using Candlelight.UI;
using JetBrains.Annotations;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class ScrollPanelPresenter : PanelPresenter, IScrollPanelPresenter
    {
        public RectTransform ContentContainer;
        public RectTransform ButtonContainer;
        public RectTransform FooterButtonContainer;
        public CanvasGroup ContainerCanvas;
        public HyperText Title;
        public HyperText Description;
        public Button CloseButton;
        public ChromelessScrollRect ScrollRect;
		private bool _hasSecondary = false;

		ChromelessScrollRect IScrollPanelPresenter.ScrollRect
		{
			get => ScrollRect; 
			set => ScrollRect = value;
		}

        RectTransform IScrollPanelPresenter.FooterButtonContainer
        {
            get => FooterButtonContainer;
            set => FooterButtonContainer = value;
        }

        /// <summary>
        /// Only a click sound is attached here; closing itself is left to subscribers of
        /// OnCloseClick.
        /// </summary>
        private void Awake()
        {
            if (CloseButton != null)
            {
                CloseButton.onClick.AddListener(() =>
                {
                    SfxService.Play(SfxService.SFXList.ButtonClick);
                    return;
                });
            }
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Panel-Full";

        string IScrollPanelPresenter.Title
        {
            get => Title != null ? Title.text : string.Empty;
            // A null or empty value hides the title without clearing its text, so the getter still
            // returns the previous title while it is hidden. Nothing happens when no Title is
            // assigned.
            set
            {
                if (Title != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        Title.gameObject.SetActive(false);
                    }
                    else
                    {
                        Title.gameObject.SetActive(true);
                        Title.text = value;
                    }
                }
            }
        }

        string IScrollPanelPresenter.Description
        {
            get => Description.text;
            // Follows the same hide-on-empty rule as Title, and hidden text keeps its old value.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    Description.gameObject.SetActive(false);
                }
                else
                {
                    Description.gameObject.SetActive(true);
                    Description.text = value;
                }
            }
        }

        System.IObservable<Unit> IScrollPanelPresenter.OnCloseClick => CloseButton.OnClickAsObservable();

        public void CloseDisabled(bool disabled)
        {
            if (CloseButton != null) CloseButton.interactable = !disabled;
        }

        public RectTransform GetContent()
        {
            return ContentContainer;
        }

        public RectTransform GetButtonContainer()
        {
            return ButtonContainer;
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so the children stay in place while the
        /// loop walks them, and childCount only drops afterwards.
        /// </summary>
        public void ClearContents()
        {
            if (ContentContainer.childCount > 0)
            {
                foreach (RectTransform child in ContentContainer)
                {
                    Destroy(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Logs instead of failing when no ContainerCanvas is assigned.
        /// </summary>
        public void SetAlpha(float a)
        {
            if (ContainerCanvas != null)
            {
                ContainerCanvas.alpha = a;
            }
            else
            {
                UnityEngine.Debug.Log("Null canvas!");
            }
        }

        /// <summary>
        /// This stored flag backs the HasSecondary override and stays false until a caller sets it.
        /// </summary>
        public void SetHasSecondary(bool hasSecondary)
        {
            _hasSecondary = hasSecondary;
        }

        public override bool HasSecondary => _hasSecondary;
    }
}
