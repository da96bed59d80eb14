/*
 * Shows one officer possession as an icon with equip controls and tooltips. Init stores the
 * presentation and its Id, sets and resizes the icon, and marks it equipped if the presentation
 * says so. When the injected game state reports not docked, it also disables the equip button and
 * greys the hat. Assign and Unassign switch the equipped icon and frames together. AssignCheck
 * reapplies them from the stored presentation. Clicks on the main button reach callers through the
 * WhenClicked observable, and the equip button plays a click sound.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    public class OfficerPossessionPresenter: Presenter, IOfficerPossessionPresenter
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/Quality Icons/OfficerPresenter";

        public Button Button;
        public Image Icon;
        public Button EquipButton;
        public GameObject EquipIcon;
        public GameObject EquippedIcon;
        public GameObject EquippedFrame;
        public GameObject UnequippedFrame;
        public Image OfficerHat;

        public SelectedObjGlowBehaviour GlowScript;
        public OfficerSelectedBehaviourScript OfficerSelectedScript;
        /// <summary>
        /// Filled by Zenject injection; Init reads IsDocked from it.
        /// </summary>
        [Inject]
        private IGameState _gameState;

        Button IOfficerPossessionPresenter.Button { get => Button; set => Button = value; }
        Button IOfficerPossessionPresenter.EquipButton { get => EquipButton; set => EquipButton = value; }
        /// <summary>
        /// Each read wraps the main button's onClick in a new observable.
        /// </summary>
        IObservable<Unit> IOfficerPossessionPresenter.WhenClicked => Button.OnClickAsObservable();

        private void Start()
        {
            EquipButton.onClick.AddListener(delegate { SoundManager.Play(SoundManager.SFXList.ButtonClick); });
        }

        /// <summary>
        /// Assign and Unassign set the same three objects to opposite states, so exactly one of the
        /// two frames is active after either call.
        /// </summary>
        public void Assign()
        {
            EquippedIcon.SetActive(true);
            EquippedFrame.SetActive(true);
            UnequippedFrame.SetActive(false);
        }

        public void Unassign()
        {
            EquippedIcon.SetActive(false);
            EquippedFrame.SetActive(false);
            UnequippedFrame.SetActive(true);
        }

        /// <summary>
        /// _possPres is kept so AssignCheck can re-read the equipment status after Init; _officerId
        /// is exposed as the interface's OfficerId.
        /// </summary>
        private int _officerId;
        private global::Priderel.Presentation.PresentationData.PossessionPresentation _possPres;
        public int StoryletId;

        int IOfficerPossessionPresenter.OfficerId => _officerId;

        /// <summary>
        /// The sprite must be set before ResizeImage, which reads its height.
        /// </summary>
        public void Init(global::Priderel.Presentation.PresentationData.PossessionPresentation presentation,
                            OfficersController controller,
                            int storyletId)
        {
            StoryletId = storyletId;
            OfficerSelectedScript.Controller = controller;
            _possPres = presentation;
            _officerId = presentation.Id;
            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Normal);
            ResizeImage();
            // Only the equipped case is handled here; a not-equipped officer keeps the prefab's
            // initial state until AssignCheck or Unassign runs.
            if (presentation.EquipmentStatus == global::Priderel.Presentation.Enums.EquipmentStatus.Equipped)
            {
                Assign();
            }

            // The main object and the equip button get the same tooltip, so hovering either shows
            // it.
            Tooltip.Bind(gameObject, presentation.Name, GetTooltip(presentation));
            Tooltip.Bind(EquipButton.gameObject, presentation.Name, GetTooltip(presentation));
            
            // The greyed hat and disabled button are not reverted anywhere in this class if
            // docking changes later.
            if (!_gameState.IsDocked.Value)
            {
                EquipButton.interactable = false;
                Color32 grey = new Color32(133, 133, 133, 255);
                OfficerHat.color = grey;
            }

            GlowScript.Init(true, false);
        }

        /// <summary>
        /// Does nothing before Init has stored a presentation; otherwise it picks Assign or
        /// Unassign from its current EquipmentStatus.
        /// </summary>
        public void AssignCheck()
        {
            if (_possPres != null)
            {
                if (_possPres.EquipmentStatus == global::Priderel.Presentation.Enums.EquipmentStatus.Equipped)
                {
                    Assign();
                }
                else
                {
                    Unassign();
                }
            }
        }

        string GetTooltip(global::Priderel.Presentation.PresentationData.PossessionPresentation presentation)
        {
            string description = string.Empty;

            description += TooltipHelper.GetTooltipDescription(presentation);

            return description;
        }

        /// <summary>
        /// Offsets grow the icon up and to the left by (sprite height - DefaultIconSize) scaled by
        /// EventPreviewIconSize / DefaultIconSize. A sprite exactly DefaultIconSize tall gives zero
        /// offsets; a shorter one gives a negative factor and shrinks the icon.
        /// </summary>
        void ResizeImage()
        {
            // Needed to make the image larger
            float size = Icon.sprite.rect.height;
            float resizeFactor = size - ImageHelper.DefaultIconSize;
            resizeFactor *= ImageHelper.EventPreviewIconSize / ImageHelper.DefaultIconSize;
            Icon.rectTransform.offsetMin = new Vector2(-resizeFactor, 0);
            Icon.rectTransform.offsetMax = new Vector2(0, resizeFactor);
        }
    }
}
