/*
 * A hold-screen slot button for one ship slot. It shows the slot's category icon and tooltip,
 * keeps the equipment presenter placed in it, and turns clicks and drags into equip or unequip
 * calls on the hold controller. Init stores the slot and game state, and HoldInit stores the
 * controller; clicks and drags use both. During an equip, EquipmentSlotSelectionOn stores the
 * candidate item and narrows gamepad navigation to compatible neighbours.
 * EquipmentSlotSelectionOff clears the candidate and puts the saved navigation back.
 */
using System.Collections.Generic;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.FormatHelpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
	public class EquipmentSlotPresenter : Presenter, IEquipmentSlotPresenter, IBeginDragHandler, IDragHandler,
		IEndDragHandler
	{
		public RectTransform EquipmentContainer;
		public Button      Button;
		public CanvasGroup EquipmentCanvas;
		public Image       Glow;
		public Image       Icon;

		[Header("Sprites")]
		public Sprite WeaponSmall;
		public Sprite WeaponLarge;
		public Sprite Bridge;
		public Sprite Plating;
		public Sprite Aux;

		/// <summary>
		/// Set by Init; GetCategory and the navigation checks read its category.
		/// </summary>
		private Slot                _slot;
		private IEquipmentPresenter _equipment;

		public SelectedObjGlowBehaviour GlowScript;

		private                HoldController _holdController;
		/// <summary>
		/// Copy of the slotted equipment's transform that follows the pointer during a drag.
		/// </summary>
		private                Transform                    draggingIcon;
		/// <summary>
		/// Button navigation saved by EquipmentSlotSelectionOn so it can be restored afterwards.
		/// </summary>
		private UnityEngine.UI.Navigation                    oldNav;
		/// <summary>
		/// Non-null only between EquipmentSlotSelectionOn and EquipmentSlotSelectionOff, and it
		/// decides whether OnClick equips or unequips.
		/// </summary>
		private                IEquipment     potentialEquip;

		private IGameState _gameState;

		IEquipmentPresenter IEquipmentSlotPresenter.SlottedEquipment => _equipment;

		Slot IEquipmentSlotPresenter.Slot => _slot;

		UnityEngine.UI.Button IEquipmentSlotPresenter.Button
		{
			get => Button;
			set => Button = value;
		}

		RectTransform IEquipmentSlotPresenter.QualityContainer => EquipmentContainer;

		public void AddEquipment(IEquipmentPresenter equipment)
		{
			_equipment = equipment;
		}

		public void Init(Slot slot, bool viewingInShipyard, IGameState gameState)
		{
			_gameState = gameState;

			Button.SetOnClick(OnClick);
			_slot = slot;
			SetupIcon(slot.Category);
			// An empty slot, or any slot viewed in the shipyard, gets a tooltip naming the slot
			// type; otherwise the tooltip describes the equipped item.
			if (slot.EquippedItem == null || viewingInShipyard)
			{
				Tooltip.Bind(gameObject, GetTooltip(slot.Category));
			}
			else
			{
				Tooltip.Bind(gameObject, slot.EquippedItem.AssociatedQuality.Name,
					TooltipHelper.GetTooltipDescription(slot.EquippedItem.AssociatedQuality), slot.Category);
			}
		}

		public void HoldInit(HoldController holdController)
		{
			_holdController = holdController;
		}

		private void Awake()
		{
			GlowScript.Init(false, false);
		}

		/// <summary>
		/// Categories not listed here get an empty tooltip.
		/// </summary>
		private string GetTooltip(Category category)
		{
			switch (category)
			{
				case Category.Bridge:
					return "Bridge slot";
				case Category.Plating:
					return "Plating slot";
				case Category.Auxiliary:
					return "Auxiliary slot";
				case Category.SmallWeapon:
					return "Small Armament slot";
				case Category.LargeWeapon:
					return "Large Armament slot";
				case Category.Scout:
					return "Scout slot";
				default:
					return string.Empty;
			}
		}

		public Category GetCategory()
		{
			return _slot.Category;
		}

		/// <summary>
		/// With no candidate, a click removes the slot's current item. With a candidate, the click
		/// equips it and then ends equip mode on the grid, which clears the candidate in every
		/// slot.
		/// </summary>
		public void OnClick()
		{
			if (potentialEquip == null)
			{
				_gameState.RecentChangeToEquipment = true;
				_holdController.UnequipItem(this);
			}
			else
			{
				_gameState.RecentChangeToEquipment = true;
				_holdController.EquipItem(this, potentialEquip);
				_holdController.GetLocoPresenter().EndEquip();
			}
		}

		public void Interactable(bool interactive)
		{
			Button.interactable = interactive;
		}

		public void Highlight()
		{
			Glow.enabled = true;
		}

		public void Unhighlight()
		{
			Glow.enabled = false;
		}

		/// <summary>
		/// Scout has no case, so a scout slot keeps the prefab's sprite.
		/// </summary>
		private void SetupIcon(Category cat)
		{
			switch (cat)
			{
				case Category.Bridge:
					Icon.sprite = Bridge;
					break;
				case Category.Plating:
					Icon.sprite = Plating;
					break;
				case Category.Auxiliary:
					Icon.sprite = Aux;
					break;
				case Category.LargeWeapon:
					Icon.sprite = WeaponLarge;
					break;
				case Category.SmallWeapon:
					Icon.sprite = WeaponSmall;
					break;
			}
		}

		/// <summary>
		/// The slotted equipment presenter is torn down together with this slot.
		/// </summary>
		public override void Destroy()
		{
			if (_equipment != null)
			{
				_equipment.Destroy();
			}

			base.Destroy();
		}

		public override string PrefabPath => "Prefabs/UI/Views/Hold/EquipmentSlotPresenter";

		/// <summary>
		/// A drag starts only with the left button, with equipment slotted, a controller set and a
		/// parent Canvas found.
		/// </summary>
		public void OnBeginDrag(PointerEventData eventData)
		{
			if (_equipment == null || _holdController == null)
				return;

			if (eventData.button != PointerEventData.InputButton.Left)
				return;

			var canvas = UIHelperFunctions.FindInParents<Canvas>(gameObject);
			if (canvas == null)
				return;

			// Parented to the canvas so the copy can be moved freely in screen space instead of
			// sitting inside the slot layout.
			draggingIcon = Object.Instantiate(_equipment.Trans, canvas.transform);
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (draggingIcon == null)
				return;

			draggingIcon.position = eventData.position;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (draggingIcon == null)
				return;

			Object.Destroy(draggingIcon.gameObject);

			// Raycast at the drop point. If this slot is not among the hits, the item is
			// unequipped. Dropping back onto the slot keeps it equipped.
			var results = new List<RaycastResult>();
			EventSystem.current.RaycastAll(eventData, results);

			var unequip = true;

			foreach (var result in results)
			{
				if (result.gameObject == gameObject)
					unequip = false;
			}

			if (unequip)
			{
				_gameState.RecentChangeToEquipment = true;
				_holdController.UnequipItem(this);
			}
		}

		/// <summary>
		/// On regaining focus, any drag copy still on screen is removed.
		/// </summary>
		private void OnApplicationFocus(bool hasFocus)
		{
			if (hasFocus)
				ClearDrag();
		}

		public void ClearDrag()
		{
			if (draggingIcon == null)
				return;

			Object.Destroy(draggingIcon.gameObject);
		}

		/// <summary>
		/// Left and right neighbours stay only if they match this slot's own category. Up and down
		/// depend on the item: for non-weapons they use the same rule. A large weapon also keeps
		/// only same-category neighbours, while a small weapon keeps any weapon neighbour. Example:
		/// this slot is SmallWeapon and the slot above is LargeWeapon; a small item keeps that
		/// link, but a large item loses it.
		/// </summary>
		public void EquipmentSlotSelectionOn(IEquipment equip)
		{
			var              cat        = equip.AssociatedQuality.Category;
			var isWeapon                = cat == Category.LargeWeapon || cat == Category.SmallWeapon;

			potentialEquip = equip;
			oldNav         = Button.navigation;

			var navigation = Button.navigation;
			navigation.selectOnLeft = CheckMap(navigation.selectOnLeft);
			navigation.selectOnRight = CheckMap(navigation.selectOnRight);

			if (isWeapon)
			{
				var cond = cat == Category.LargeWeapon;
				navigation.selectOnUp = CheckWeaponMap(navigation.selectOnUp, cond);
				navigation.selectOnDown = CheckWeaponMap(navigation.selectOnDown, cond);
			}
			else
			{
				navigation.selectOnUp = CheckMap(navigation.selectOnUp);
				navigation.selectOnDown = CheckMap(navigation.selectOnDown);
			}

			Button.navigation = navigation;
		}

		public void EquipmentSlotSelectionOff()
		{
			potentialEquip = null;

			// Navigation is a struct whose default mode is None, so before any
			// EquipmentSlotSelectionOn the button's navigation is left as it is.
			if (oldNav.mode != Navigation.Mode.None)
				Button.navigation = oldNav;

		}

		/// <summary>
		/// Returning null removes that navigation direction while equipping.
		/// </summary>
		private Selectable CheckMap(Selectable selectable)
		{
			if (selectable != null)
			{
				var button = selectable.GetComponent<EquipmentSlotPresenter>();

				if (button != null && button.GetCategory() == GetCategory())
					return selectable;
			}

			return null;
		}

		/// <summary>
		/// With hasToMatch the neighbour must share this slot's category; without it, any weapon
		/// slot qualifies.
		/// </summary>
		private Selectable CheckWeaponMap(Selectable selectable, bool hasToMatch)
		{
			if (selectable != null)
			{
				var button = selectable.GetComponent<EquipmentSlotPresenter>();

				if (button != null)
				{
					if (hasToMatch)
					{
						if (button.GetCategory() == GetCategory())
							return selectable;
					}
					else
					{
						if (button.GetCategory() == Category.LargeWeapon ||
						    button.GetCategory() == Category.SmallWeapon)
							return selectable;
					}
				}
			}

			return null;
		}
	}
}
