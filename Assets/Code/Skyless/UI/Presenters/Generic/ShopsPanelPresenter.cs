/*
 * Presents the shop panel: title and description text, content and button containers, a close
 * button with its own sound, and a footer animator for controller tips. The close button and the
 * panel canvas group are exposed through the interface so outside code can wire them up and fade
 * the panel. ClearContents and SetHasSecondary behave as they do in ScrollPanelPresenter.
 */
using JetBrains.Annotations;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class ShopsPanelPresenter : PanelPresenter, IShopsPanelPresenter
    {
        private bool _hasSecondary = false;
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Description;
        public Button CloseButton;
        public AudioClip CloseSfx;
        public RectTransform ContentContainer;
        public RectTransform ButtonContainer;
        public Animator FooterAnimator;
        public CanvasGroup PanelCanvasGroup;

        CanvasGroup IShopsPanelPresenter.PanelCanvasGroup
        {
            get => PanelCanvasGroup;
            set => PanelCanvasGroup = value;
        }

        Button IShopsPanelPresenter.CloseButton
        {
            get => CloseButton;
            set => CloseButton = value;
        }

        /// <summary>
        /// Only the CloseSfx sound is hooked up here; whatever handles the close itself subscribes
        /// through the exposed CloseButton.
        /// </summary>
        private void Awake()
        {
            if (CloseButton != null)
            {
                CloseButton.onClick.AddListener(() =>
                {
                    SfxService.PlaySelectSfx(CloseSfx, false);
                    return;
                });
            }
        }

        public void Init(string title, string description)
        {
            Title.text = title;
            Description.text = description;
        }

        /// <summary>
        /// Drives the footer Animator's DisplayTips bool; the animation states decide what showing
        /// tips looks like.
        /// </summary>
        public void ShowTips(bool showTips)
        {
            FooterAnimator.SetBool("DisplayTips", showTips);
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
        /// Children are destroyed at frame end, so destroying them while iterating does not skip
        /// any.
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

        public void SetHasSecondary(bool hasSecondary)
        {
            _hasSecondary = hasSecondary;
        }

        public override bool HasSecondary => _hasSecondary;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/ShopsPanel-Full";
    }
}
