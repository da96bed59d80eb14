/*
 * Shows one owned thing as a clickable icon with an optional quantity label, a tooltip and a glow.
 * It keeps the PossessionPresentation it was built from in Possession for later handlers. Its
 * button is exposed through the interface and can be rebound with SetButton.
 */
using System;
using Priderel.Presentation.PresentationData;
using JetBrains.Annotations;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class ThingPossessionPresenter : Presenter, IThingPossessionPresenter
    {
        public Image Icon;
        public GameObject Quantity;
        public Text QuantityText;
        public Button MoveItem;
        public SelectedObjGlowBehaviour GlowScript;
        public PossessionPresentation Possession { get; set; }

        Button IThingPossessionPresenter.Button
        {
            get => MoveItem;
            set => MoveItem = value;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Quality Icons/ThingPresentor";

        /// <summary>
        /// Listeners added in code earlier are removed first, so rebinding replaces the previous
        /// action rather than stacking another.
        /// </summary>
        public void SetButton(Action onClick)
        {
            MoveItem.onClick.RemoveAllListeners();
            MoveItem.SetOnClick(onClick);
        }

        /// <summary>
        /// With hideCount the whole Quantity object is hidden; otherwise the label shows
        /// presentation.Level. The jettison flag is passed straight to the glow script.
        /// </summary>
        public void Init(PossessionPresentation presentation, bool hideCount, bool jettison)
        {
            if (hideCount)
            {
                Quantity.SetActive(false);
            }
            else
            {
                QuantityText.text = presentation.Level.ToString();
            }

            Possession = presentation;

            Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
            Tooltip.Bind(gameObject, presentation.Name, TooltipHelper.GetTooltipDescription(presentation));

            GlowScript.Init(jettison, false);
        }

        private void Awake()
        {
        }
    }
}
