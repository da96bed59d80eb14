/*
 * Builds the ship-slot grid in the hold. It shows the ship blueprint, then clones top-row or
 * bottom-row slot prototypes for the current character's available slots: weapons first, then
 * plating, auxiliary, bridge and scout groups. Both rows are then padded with blank spacers. The
 * created slots are kept in one combined list and two per-row lists, and highlighting, controller
 * remapping and equip mode all iterate those lists, so Setup must run first. BeginEquip highlights
 * compatible slots, narrows their navigation and selects the first matching one; EndEquip undoes
 * this.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.FormatHelpers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Hold;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

public interface IGridLocoPresenter : IPresenter
{
	void Setup(PossessionPresentation possessionPresentation, HoldController holdController = null);
	List<EquipmentSlotPresenter> GetSlots();
	void AddEquipmentToSlot(IEquipmentSlotPresenter slotPresenter, IEquipment equipment, bool ineligibleItemOfEquipment);
	void Highlight(Category cat);
	void UnHighlight();
	void RemapController(Selectable bottom, Selectable right, Selectable top);
	void BeginEquip(IEquipment equipment);
	void EndEquip();
}

public class GridLocoPresenter : Presenter, IGridLocoPresenter
{
	[Inject]
	private readonly IPlayerShipService _playerShipService;

	[Inject]
	private readonly IPresenterFactory<IEquipmentSlotPresenter> _equipmentSlotPresenterFactory;

	[Inject]
	private readonly ICharacterService                          _characterService;

	[Inject]
	private readonly ITooltip                                   _tooltip;

	[Inject]
	private readonly ITooltipHelper                             _tooltipHelper;

	[Inject]
	private readonly IPresenterFactory<IEquipmentPresenter>     _equipmentPresenterFactory;

	[Inject]
	private readonly IRuntimeInputHandler _runtimeInputHandler;

	[Inject]
	private readonly IGameState           _gameState;
	[Inject]
	private readonly IAlertController _alert;

	public Image                   Blueprint;
	public EquipmentSlotPresenter  TopRowPrototype;
	public EquipmentSlotPresenter  BottomRowPrototype;

	/// <summary>
	/// EquipmentSlots holds every slot in creation order. TopSlots and BottomSlots hold each row
	/// left to right, and RemapController pairs them by column index.
	/// </summary>
	private List<EquipmentSlotPresenter> EquipmentSlots, TopSlots, BottomSlots;

	private HoldController _holdController;

	/// <summary>
	/// TopCount and BottomCount are the slots added per row; they choose the row for each category
	/// group and the number of blanks.
	/// </summary>
	private int                             TopCount;

	private int                             BottomCount;

	private IEquipment equipmentToEquip;

	public override string PrefabPath
		=> "Prefabs/UI/Views/Ship Hold Images/GridLocoPresenter";

	public void Setup(PossessionPresentation possessionPresentation, HoldController holdController = null)
	{
		_holdController = holdController;

		EquipmentSlots = new List<EquipmentSlotPresenter>();
		TopSlots = new List<EquipmentSlotPresenter>();
		BottomSlots = new List<EquipmentSlotPresenter>();

		// The prototypes stay hidden; each clone is activated in AddSlot.
		TopRowPrototype.gameObject.SetActive(false);
		BottomRowPrototype.gameObject.SetActive(false);

		Blueprint.sprite = _playerShipService.ReturnShipBlueprint(possessionPresentation.Id);

		// Counts weapon slots. The first goes to the bottom row and the rest to the top. Example:
		// with three weapon slots, one goes bottom and two go top.
		var index = 0;

		var weaponSlots = _characterService.CurrentCharacter.AvailableSlots.Where(x =>
			x.Category == Category.SmallWeapon
			|| x.Category == Category.LargeWeapon);

		foreach (var slot in weaponSlots)
		{
			AddSlot(slot, index != 0);
			index++;
		}

		AddCatSlots(_characterService.CurrentCharacter.AvailableSlots.Where(x => x.Category == Category.Plating)
			.ToList());

		AddCatSlots(_characterService.CurrentCharacter.AvailableSlots.Where(x =>
				x.Category == Category.Auxiliary)
			.ToList());

		AddCatSlots(_characterService.CurrentCharacter.AvailableSlots.Where(x => x.Category == Category.Bridge)
			.ToList());

		AddCatSlots(_characterService.CurrentCharacter.AvailableSlots.Where(x => x.Category == Category.Scout)
			.ToList());

		// Each row is padded toward five entries with blank RectTransforms. A row already holding
		// five or more gets none. Example: a top row of 3 slots gets 2 blanks, placed at sibling
		// index 2 when any weapon slot exists, otherwise at the front.
		AddEmptySlot(TopRowPrototype.transform.parent, index >= 1 ? 2 : 0, 5 - TopCount);
		AddEmptySlot(BottomRowPrototype.transform.parent, index >= 2 ? 2 : 0, 5 - BottomCount);
	}

	public List<EquipmentSlotPresenter> GetSlots()
	{
		return EquipmentSlots;
	}

	private void AddEmptySlot(Transform parent, int index, int ammount)
	{
		for (var i = 0; i < ammount; i++)
		{
			var rect = new GameObject("Blank", typeof(RectTransform));
			rect.transform.SetParent(parent, false);
			rect.transform.SetSiblingIndex(index);
		}
	}

	/// <summary>
	/// A whole category group goes into one row: the top row when the bottom row currently has more
	/// slots, otherwise the bottom row (ties go to the bottom).
	/// </summary>
	private void AddCatSlots(List<Slot> slots)
	{
		var top = BottomCount > TopCount;

		foreach (var slot in slots)
		{
			AddSlot(slot, top);
		}
	}

	/// <summary>
	/// Slots are registered in EquipmentSlots before any pre-equipped item is shown. HoldInit runs
	/// only when a controller was given. An equipped item the character cannot use is marked
	/// ineligible.
	/// </summary>
	private void AddSlot(Slot slot, bool top)
	{
		EquipmentSlotPresenter slotPresenter;

		if (!top)
		{
			slotPresenter = Object.Instantiate(BottomRowPrototype, BottomRowPrototype.transform.parent);
			BottomSlots.Add(slotPresenter);
			BottomCount++;
		}
		else
		{
			slotPresenter = Object.Instantiate(TopRowPrototype, TopRowPrototype.transform.parent);
			TopSlots.Add(slotPresenter);
			TopCount++;
		}

		slotPresenter.gameObject.SetActive(true);
		slotPresenter.SetupTooltips(_tooltip, _tooltipHelper);

		slotPresenter.Init(slot, false, _gameState);

		EquipmentSlots.Add(slotPresenter);

		if (_holdController != null)
			slotPresenter.HoldInit(_holdController);

		if (slot.EquippedItem != null)
		{
			var ineligibleItemOfEquipment = !slot.EquippedItem.OpenFor(_characterService.CurrentCharacter);
			AddEquipmentToSlot(slotPresenter, slot.EquippedItem, ineligibleItemOfEquipment);
		}
	}

	/// <summary>
	/// The equipment presenter is created inside the slot's container and handed to the slot, whose
	/// Destroy also destroys it.
	/// </summary>
	public void AddEquipmentToSlot(IEquipmentSlotPresenter slotPresenter, IEquipment equipment,
		bool ineligibleItemOfEquipment)
	{
		var equipmentPresenter =
			_equipmentPresenterFactory.Create(slotPresenter.QualityContainer, string.Empty);

		equipmentPresenter.Init(equipment, _characterService.GetQuality(equipment.AssociatedQuality),
			ineligibleItemOfEquipment);
		slotPresenter.AddEquipment(equipmentPresenter);
	}

	/// <summary>
	/// A small weapon also lights large-weapon slots, but a large weapon lights only large-weapon
	/// slots.
	/// </summary>
	public void Highlight(Category cat)
	{
		foreach (var slot in EquipmentSlots)
		{
			if (slot.GetCategory() == cat ||
			    (slot.GetCategory() == Category.LargeWeapon && cat == Category.SmallWeapon))
				slot.Highlight();
		}
	}

	public void UnHighlight()
	{
		foreach (var slot in EquipmentSlots)
		{
			slot.Unhighlight();
		}
	}

	/// <summary>
	/// Within each row, neighbouring slots are linked horizontally, and the last slot's right goes
	/// to the given selectable. The top row links up to top, the bottom row links down to bottom,
	/// and slots in the same column are linked vertically. In unequal rows the extra slots have no
	/// vertical partner.
	/// </summary>
	public void RemapController(Selectable bottom, Selectable right, Selectable top)
	{
		for (var i = 0; i < TopSlots.Count; i++)
		{
			if (i + 1 < TopSlots.Count)
			{
				_runtimeInputHandler.MapHorizontalNavigation(TopSlots[i].Button, TopSlots[i + 1].Button);
			}
			else
			{
				var nav = TopSlots[i].Button.navigation;
				nav.mode = Navigation.Mode.Explicit;
				nav.selectOnRight = right;
				TopSlots[i].Button.navigation = nav;
			}

			if (top != null)
				_runtimeInputHandler.MapVerticalNavigation(top, TopSlots[i].Button);

			if (BottomSlots.Count > i)
				_runtimeInputHandler.MapVerticalNavigation(TopSlots[i].Button, BottomSlots[i].Button);
		}

		for (var i = 0; i < BottomSlots.Count; i++)
		{
			if (i + 1 < BottomSlots.Count)
			{
				_runtimeInputHandler.MapHorizontalNavigation(BottomSlots[i].Button, BottomSlots[i + 1].Button);
			}
			else
			{
				var nav = BottomSlots[i].Button.navigation;
				nav.mode = Navigation.Mode.Explicit;
				nav.selectOnRight = right;
				BottomSlots[i].Button.navigation = nav;
			}

			if (bottom != null)
				_runtimeInputHandler.MapVerticalNavigation(BottomSlots[i].Button, bottom);

			if (TopSlots.Count > i)
				_runtimeInputHandler.MapVerticalNavigation(TopSlots[i].Button, BottomSlots[i].Button);
		}
	}

	public void BeginEquip(IEquipment equipment)
	{
		// An item the character cannot use leaves the grid unchanged; a warning appears only when
		// a gamepad is active.
		if (!equipment.OpenFor(_characterService.CurrentCharacter))
		{
			if (_gameState.GamepadActive.Value)
			{
				_alert.Basic("Warning", "You are not currently able to use this");
			}
			return;
		}
		
		_runtimeInputHandler.SetBackAction(_holdController.CancelEquipOrHide);
		_holdController.TryingToEquip = true;
		Highlight(equipment.AssociatedQuality.Category);
		equipmentToEquip = equipment;

		// Only a slot whose category exactly equals the item's can be auto-selected. If none
		// exists, equip mode ends at once. Example: a small weapon with only large-weapon slots is
		// highlighted but then immediately unhighlighted.
		var selected = false;
		foreach (var es in EquipmentSlots)
		{
			es.EquipmentSlotSelectionOn(equipment);

			if (es.GetCategory() == equipment.AssociatedQuality.Category && !selected)
			{
				_runtimeInputHandler.SetSelected(es.gameObject);
				selected = true;
			}
		}

		if(!selected)
			EndEquip();
	}

	public void EndEquip()
	{
		_runtimeInputHandler.SetBackAction(_holdController.CancelEquipOrHide);

		_holdController.TryingToEquip = false;

		UnHighlight();

		// Clears the candidate in every slot so later clicks unequip again.
		foreach (var s in EquipmentSlots)
		{
			s.EquipmentSlotSelectionOff();
		}
	}
}
