/*
 * Shows one possession in the hold as an icon with an optional quantity and contraband marker, and
 * equips it by click or by dragging it onto an equipment slot. Init must run first, since it
 * stores the hold controller and game state that both paths use. A drag places a copy of the icon
 * on the nearest parent Canvas and moves it with the pointer. On release, each
 * EquipmentSlotPresenter under the pointer receives the item through the hold controller, and the
 * loco presenter's highlight is cleared. While Equip is null, clicks and drags do nothing.
 */
using System.Collections.Generic;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.Game.Services;



public class HoldThingPresenter : MonoBehaviour,IBeginDragHandler,IDragHandler,IEndDragHandler {
    #region SC
    private IGameState _gameState;
    #endregion
    		public PossessionPresentation Possession { get; set; }
		public Button Button;
		public Image Icon;
		public TextMeshProUGUI QuantityText;
		public Image ContrabandIcon;
		public SelectedObjGlowBehaviour GlowScript;
        public IEquipment Equip;
		private HoldController _holdController;
		private Image draggingIcon;
		public void SetButton(System.Action onClick)
		{
		}

		/// <summary>
		/// When hideCount is false, the quantity shows the presentation's Level, coloured purple
		/// for contraband. The jettison flag becomes the glow script's first setting.
		/// </summary>
		public void Init(PossessionPresentation presentation,bool hideCount, bool jettison, ITooltip tooltip, string tooltipText, HoldController holdController,IGameState gameState)
		{
            _gameState = gameState;
            ContrabandIcon.gameObject.SetActive(presentation.Category == Priderel.Interfaces.Enums.Category.Contraband);
			_holdController = holdController;
			if(hideCount)
			{
				QuantityText.gameObject.SetActive(false);
			}
			else
			{
				QuantityText.text = presentation.Level.ToString();
				if (presentation.Category == Priderel.Interfaces.Enums.Category.Contraband)
				{
					QuantityText.text = "<color=#B184ED>" + QuantityText.text + "</color>";
				}
			}
            
			Possession = presentation;
			Icon.sprite = ImageHelper.GetIcon(presentation.ImageName, IconSize.Small);
			tooltip.Bind(gameObject, presentation.Name, tooltipText, presentation.Category);
			Button.SetOnClick(OnClick);
			GlowScript.Init(jettison, false);
		}

		public void OnClick()
		{
			if (Equip != null)
			{
				_holdController.GetLocoPresenter().BeginEquip(Equip);

			}
		}

		void Awake()
		{
		}
		
		/// <summary>
		/// Only left-button drags with equipment start. Without a parent Canvas no copy is made, so
		/// OnDrag and OnEndDrag return early.
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData)
		{
			if(eventData.button != PointerEventData.InputButton.Left ) return;
			
			if(Equip == null)return;

			var canvas = gameObject.FindInParents<Canvas>();

			if (canvas == null) return;
			
			draggingIcon = Instantiate(Icon, canvas.transform);
			
			// Lights up the blueprint slots that accept this item's category until UnHighlight in
			// OnEndDrag.
			_holdController.GetLocoPresenter().Highlight(Equip.AssociatedQuality.Category);
			

		}
		public void OnDrag(PointerEventData eventData)
		{
			if (draggingIcon == null) return;
			draggingIcon.transform.position = eventData.position;
		}
		public void OnEndDrag(PointerEventData eventData)
		{
			if (draggingIcon == null) return;
			
			Destroy(draggingIcon.gameObject);
			var results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventData, results);
			// Every slot hit is equipped, so overlapping slots each get an EquipItem call, with
			// RecentChangeToEquipment set first.
			foreach (var raycastResult in results)
			{
				var component = raycastResult.gameObject.GetComponent<EquipmentSlotPresenter>();

				if (component != null)
				{
					_gameState.RecentChangeToEquipment = true;
					_holdController.EquipItem(component, Equip);
				}
			}
			_holdController.GetLocoPresenter().UnHighlight();



		}
		
		/// <summary>
		/// Regaining focus removes any drag copy still left on the canvas.
		/// </summary>
		void OnApplicationFocus(bool hasFocus) {
			if (hasFocus) {
				ClearDrag();
			}
		}
		public void ClearDrag()
		{
			if (draggingIcon == null) return;
			
			Destroy(draggingIcon.gameObject);

		}

		/// <summary>
		/// Parameterless overload that destroys this whole GameObject, separate from
		/// Object.Destroy(Object) used elsewhere in the class.
		/// </summary>
		public void Destroy()
		{
			Destroy(gameObject);
		}
}
