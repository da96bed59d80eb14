/*
 * A hold item slot. Init stores the equipment and its presentation data, sets the small icon, and
 * colours the frame by eligibility. SetButton then wires the click action and binds a tooltip
 * built from that presentation data, so it must follow Init. Awake starts the glow script with
 * both flags off.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
	public class EquipmentPresenter : Presenter, IEquipmentPresenter
	{
		public Image Icon;
		public Image Frame;
		public Button MoveItem;
		public GameObject IneligibleIcon;
		private IEquipment _equipment;
		private global::Priderel.Presentation.PresentationData.PossessionPresentation _qualityPresentation;
		Color color;
		const string DEFAULT_FRAME_COLOUR = "#DFD2B4FF";
		const string INELIGIBLE_FRAME_COLOUR = "#AE2F3DFF";
		public SelectedObjGlowBehaviour GlowScript;

		IEquipment IEquipmentPresenter.Equipment
		{
			get { return _equipment; }
		}

		Button IEquipmentPresenter.Button
		{
			get { return MoveItem; }
			set { MoveItem = value; }
		}

		public void SetButton(Action onClick,string tooltipSuffix)
		{
			// Existing listeners are cleared first, so calling SetButton again replaces the action
			// instead of stacking handlers.
			MoveItem.onClick.RemoveAllListeners();
			MoveItem.onClick.AddListener(() => onClick.Invoke());
			// The tooltip text is the presentation's description followed by the caller's suffix.
			Tooltip.Bind(gameObject, _qualityPresentation.Name, TooltipHelper.GetTooltipDescription(_qualityPresentation) + tooltipSuffix);
		}

		public void Init(IEquipment equipment, global::Priderel.Presentation.PresentationData.PossessionPresentation quality,bool ineligibleEquipment)
		{
			_equipment = equipment;
			Icon.sprite = ImageHelper.GetIcon(quality.ImageName, IconSize.Small);
			_qualityPresentation = quality;

			// If parsing fails, the frame keeps its current colour.
			if (ColorUtility.TryParseHtmlString(ineligibleEquipment ? INELIGIBLE_FRAME_COLOUR : DEFAULT_FRAME_COLOUR, out color))
			{
				Frame.color = color;
			}

			// The ineligible marker is only ever switched on here. An eligible Init leaves it in
			// whatever state it already had.
			if(ineligibleEquipment)
				IneligibleIcon.SetActive(true);
		}

		void Awake()
		{
			GlowScript.Init(false, false);
		}

		public Image GetIcon()
		{
			return Icon;
		}

		public override string PrefabPath { get { return "Prefabs/UI/Views/Hold/EquipmentPresenter"; } }
	}
}
