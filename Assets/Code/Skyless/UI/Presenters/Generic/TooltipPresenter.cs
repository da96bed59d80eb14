/*
 * Shows a floating tooltip panel with a title, a body and, depending on the overload, an artwork
 * sprite or a ship-slot category icon. Each Show overload sets the content, then
 * SetPositionAndFade anchors the panel to the selected UI element or to the mouse. After a short
 * unscaled delay, SetDirection picks a pivot and offset that keep the panel on screen and sets the
 * animator's Visible bool. The Func overload makes Update recompute the body every frame until
 * another overload clears that flag. Hide only clears the animator bool, while HideTooltipUIObject
 * and ShowTooltipUIObject switch the GameObject itself.
 */
using DG.Tweening;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.Game.Services;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
	/// <summary>
	/// Any UI object that has a mouse over event can define a tooltip.  This tooltip is displayed
	/// when Active and if the mouse is hovering over the object.
	/// </summary>
	public class TooltipPresenter: MonoBehaviour, ITooltipPresenter
	{
		public HorizontalLayoutGroup Layout;
		public TMPro.TextMeshProUGUI Title;
		public TMPro.TextMeshProUGUI Body;
		public Image Icon;
		public GameObject Artwork;
		public Animator Animator;
		public GameObject SlotDisplay;
		public Image SlotIcon;
		public Vector2 Offset;
		[Header("Slot Sprites")]
		public Sprite WeaponSmall;
		public Sprite WeaponLarge;
		public Sprite Bridge;
		public Sprite Plating;
		public Sprite Aux;
		public Sprite Scout;
		[Inject]
		private IGameState _gameState;
		[Inject]
		private IRuntimeInputHandler _runtimeInputHandler;
		/// <summary>
		/// Screen-pixel gap that SetDirection keeps between the panel and the right and bottom
		/// screen edges.
		/// </summary>
		private const float _borderMargin = 20f;
		private const string _visibleAnimProp = "Visible";
		private IDisposable _fadeInProcess;
		private IDisposable _fadeOutProcess;
		private IDisposable _enter;
		private IDisposable _exit;
		private RectTransform _trans;
		private bool _updateOverTime;
		private Func<string> _updateFunc;
		public RectTransform Trans
		{
			get
			{
				// Fetched on first use and cached, so later reads skip GetComponent.
				return _trans ?? (_trans = this.GetComponent<RectTransform>());
			}
		}
		public void Show(Sprite image, string title, string body)
		{
			SlotDisplay.SetActive(false);
			// Cleared so Update stops overwriting the body with a previous live-text function.
			_updateOverTime = false;
			if (image != null) SetArtwork(image);
			else HideArtwork();
			SetText(title, body);
			SetPositionAndFade();
		}
		public void Show(string title, string body)
		{
			SlotDisplay.SetActive(false);
			_updateOverTime = false;
			HideArtwork();
			SetText(title, body);
			SetPositionAndFade();
		}
		public void Show(string title, Func<string> content)
		{
			SlotDisplay.SetActive(false);
			_updateOverTime = true;
			_updateFunc = content;
			HideArtwork();
			// The function is called once here so the first frame already has text before the
			// panel is measured and positioned.
			SetText(title, content());
			SetPositionAndFade();
		}
		public void Show(string title, string body, Category category)
		{
			SlotDisplay.SetActive(true);
			// Must come after SlotDisplay is switched on, because SetupSlotIcon switches it back
			// off for categories that have no sprite.
			SetupSlotIcon(category);
			_updateOverTime = false;
			HideArtwork();
			SetText(title, body);
			SetPositionAndFade();
		}
		private void HideArtwork()
		{
			Artwork.SetActive(false);
		}
		private void SetArtwork(Sprite image)
		{
			Artwork.SetActive(true);
			Icon.sprite = image;
		}
		private void SetText(string title, string body)
		{
			// Title and body objects are toggled only when their state differs, so an empty string
			// hides its line and collapses it out of the layout.
			if (string.IsNullOrEmpty(title) && Title.gameObject.activeInHierarchy)
				Title.gameObject.SetActive(false);
			if (!string.IsNullOrEmpty(title) && !Title.gameObject.activeInHierarchy)
				Title.gameObject.SetActive(true);
			if (string.IsNullOrEmpty(body) && Body.gameObject.activeInHierarchy)
				Body.gameObject.SetActive(false);
			if (!string.IsNullOrEmpty(body) && !Body.gameObject.activeInHierarchy)
				Body.gameObject.SetActive(true);
			Title.text = title;
			Body.text = string.IsNullOrEmpty(body) ? string.Empty : body.TrimEnd('\r','\n');
		}
		/// <summary>
		/// The selected element is used when the gamepad is active and something is selected, or
		/// when something is selected and the pointer is not over a UI object; otherwise the mouse
		/// position is used.
		/// </summary>
		private void SetPositionAndFade()
		{
			//Get adjusted coordinates
			if(_gameState.GamepadActive.Value && EventSystem.current.currentSelectedGameObject != null || (EventSystem.current.currentSelectedGameObject != null && !EventSystem.current.IsPointerOverGameObject()))
			{

				Vector3 pos = EventSystem.current.currentSelectedGameObject.transform.position;
		
				RectTransform rect = EventSystem.current.currentSelectedGameObject.GetComponent<RectTransform>();
				if(rect != null)
				{
					// Shifts right by half the element's sizeDelta width, e.g. pos.x 400 with
					// width 100 gives x 450.
					Vector2 newVector = new Vector2(pos.x + (rect.sizeDelta.x / 2), pos.y);
					Trans.position = newVector;
				}
				//If rect is null then use default.
				else
				{
					Trans.position = EventSystem.current.currentSelectedGameObject.transform.position;
				}
			}
			else
			{
				Trans.position = Input.mousePosition;
			}
			// SetDirection reads the panel's rect size, so it is deferred by 0.01 seconds of
			// unscaled time, which also lets it run while Time.timeScale is zero.
			DOVirtual.DelayedCall(0.01f, SetDirection, ignoreTimeScale: true);
		}
		private void Update()
		{
			if (!_updateOverTime) return;
			string tooltip = _updateFunc();
			// Uses the same trailing-newline trim as SetText.
			Body.text = string.IsNullOrEmpty(tooltip) ? string.Empty : tooltip.TrimEnd('\r', '\n');
		}
		public void PauseMenuOpened()
		{
			Hide();
		}
		public void Hide()
		{
			// The object stays active; only the animator state changes.
			Animator.SetBool(_visibleAnimProp, false);
		}

		public bool IsActive()
		{
			return this.gameObject.activeSelf;
		}	
	
		public void HideTooltipUIObject()
		{
			base.gameObject.SetActive(false);
		}

		public void ShowTooltipUIObject(bool forceAnimator)
		{
			this.gameObject.SetActive(true);

			if(forceAnimator)
				Animator.SetBool(_visibleAnimProp, true);
		}

		private void SetDirection()
		{
			// Rect size times lossy scale gives the panel's size in screen units, for comparison
			// with Screen.width.
			float width = Trans.rect.width * Trans.lossyScale.x;
			float height = Trans.rect.height * Trans.lossyScale.y;

			// Example: Screen.width 1920, x 1700, width 250 gives 1950 >= 1900, so the panel would
			// overflow on the right. With y 100 and height 150, 100 - 150 = -50 <= 20, so it would
			// also overflow at the bottom.
			bool offRight = Trans.position.x + width >= Screen.width - _borderMargin;
			bool offBottom = Trans.position.y - height <= _borderMargin;

			if (offRight && offBottom)
			{
				// A bottom-right pivot makes the panel grow left and up from the anchor point, so
				// both offset components are negated.
				Trans.pivot = new Vector2(1, 0);
				Trans.position += new Vector3(-Offset.x, -Offset.y);
				Layout.childAlignment = TextAnchor.UpperRight;
				Animator.SetBool(_visibleAnimProp, true);
				return;
			}

			if (offRight)
			{
				// A top-right pivot grows the panel leftward, so only the x offset is negated.
				Trans.pivot = new Vector2(1, 1);
				Trans.position += new Vector3(-Offset.x, Offset.y);
				Layout.childAlignment = TextAnchor.UpperRight;
				Animator.SetBool(_visibleAnimProp, true);
				return;
			}

			if (offBottom)
			{
				// A bottom-left pivot grows the panel upward, so only the y offset is negated.
				Trans.pivot = new Vector2(0, 0);
				Trans.position += new Vector3(Offset.x, -Offset.y);
				Layout.childAlignment = TextAnchor.UpperLeft;
				Animator.SetBool(_visibleAnimProp, true);
				return;
			}

			// Default case: a top-left pivot grows the panel right and down by the plain offset.
			Trans.pivot = new Vector2(0, 1);
			Trans.position += new Vector3(Offset.x, Offset.y);
			Layout.childAlignment = TextAnchor.UpperLeft;
			Animator.SetBool(_visibleAnimProp, true);
		}

		private void SetupSlotIcon(Category cat)
		{
			switch(cat)
			{
				case Category.Bridge:
					SlotIcon.sprite = Bridge;
					break;

				case Category.Plating:
					SlotIcon.sprite = Plating;
					break;

				case Category.Auxiliary:
					SlotIcon.sprite = Aux;
					break;

				case Category.SmallWeapon:
					SlotIcon.sprite = WeaponSmall;
					break;

				case Category.LargeWeapon:
					SlotIcon.sprite = WeaponLarge;
					break;

				case Category.Scout:
					SlotIcon.sprite = Scout;
					break;
				// Categories without a slot sprite hide the slot display instead of showing a
				// stale icon.
				default:
					SlotDisplay.SetActive(false);
					break;
			}
		}
	}

}
