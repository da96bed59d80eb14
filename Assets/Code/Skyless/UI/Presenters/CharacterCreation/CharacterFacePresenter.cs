/*
 * Builds the face-and-name step of character creation. Init stores six avatar pieces and creates
 * one cycler per piece in FeaturesContainer. Each cycler's change callback swaps that piece's
 * sprite. Init also links the cyclers, the random-avatar button, the title cycler, the name field
 * and the random-name button into an explicit controller navigation grid. Random picks an index
 * for each piece, sets its sprite and moves the matching cycler to that index; RandomNameAndTitle
 * fills the name field from a fixed surname list and picks a title. HandleActivation depends on
 * state that Init sets, and it finishes the navigation toward a button it is given.
 */
namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Candlelight.UI;
	using global::Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
	using global::Skyless.Assets.Code.Skyless.UI.BaseClasses;
	using global::Skyless.Assets.Code.Skyless.UI.Interfaces;
	using global::Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms;
	using global::Skyless.Assets.Code.Skyless.UI.Presenters.HUD;
	using global::Skyless.Assets.Code.Skyless.Game.Handlers;
	using global::Skyless.Assets.Code.Skyless.Game.Services;
	using global::Skyless.Assets.Code.Skyless.Utilities.Randomisation;
	using TMPro;
	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;
	using Zenject;

	public class CharacterFacePresenter : Presenter, ICharacterFacePresenter
	{
		[Inject] private readonly IPresenterFactory<ICyclerField>    _cyclerFactory;
		[Inject] private readonly IRandomUtility _randomUtility;
		[Inject] private readonly IRuntimeInputHandler _runtimeInputHandler;
		[Inject] private readonly IGameState _gameState;

		/// <summary>
		/// Each piece pairs an Options sprite array with the SpriteRenderer that shows the chosen
		/// sprite; all six stay null until Init assigns them.
		/// </summary>
		private AvatarPieceData _chin;
		private AvatarPieceData _nose;
		private AvatarPieceData _hair;
		private AvatarPieceData _brow;
		private AvatarPieceData _hat;
		private AvatarPieceData _outfit;
		public GameObject         FeaturesContainer;
		public HyperText          ButtonText;
		public Button             RandomAvatar;
		public HyperText          Name;
		public Button             RandomButton;
		public TMP_InputField     InputField;
		public HyperText          Placeholder;
		/// <summary>
		/// Shown in Placeholder whenever the name field is empty, as decided by InputTextChange.
		/// </summary>
		private const string		  _placeholder = "Name your Captain...";

		public CyclerField        TitleCycler;
		/// <summary>
		/// Maps title names to levels; the key order becomes the title cycler's values, and
		/// TitleLevel maps the shown name back to its level.
		/// </summary>
		private Dictionary<string, int> _titles;

		/// <summary>
		/// Supplied by Init to fill the Name text; it may be null, so UpdateName checks it before
		/// calling.
		/// </summary>
		private Action<HyperText>     _updateName;
		private ICyclerField       _hairSelect, _hatSelect, _browSelect, _noseSelect, _chinSelect, _outfitSelect;

		private ICharacterCreationPresenter _characterCreationPresenter;
		
		private List<IDropdownField> _presenters = new List<IDropdownField>();

		public CharacterFacePresenter()
		{
		}

		public override string PrefabPath => "Prefabs/UI/Views/CharacterCreation/CharacterFace";

		/// <summary>
		/// A new array is built on every access; RandomName copies it into a list before
		/// RandomTake.
		/// </summary>
		private IEnumerable<string> Names => new[]
		{
			"Fulchard", "Smythe", "Singh", "Williams", "Walker",
			"Edwards", "Patel", "Clarke", "Griffiths", "Shaw",
			"Watson", "McCreary", "McDonald", "Wood", "Lewis",
			"Brown", "Hughes", "Evans", "Harris", "Martin",
			"Morris", "Devitt", "Urwin","Kenwood", "Gunn",
			"Monty", "Shore", "Whitlock", "Whipple", "Wong",
			"Lau", "Woo", "Ali", "Harrison", "Bailey",
			"Welton", "Arendt", "Senior", "Flynn", "Aherne",
			"Minerva", "Boyle", "Burke", "Connelly", "Flannigan",
			"Macbride", "Madigan", "Mulloy", "Murphy", "O'Connor",
			"Campbell", "Abernathy", "Alderdice", "Bell", "Carrington",
			"Covington", "Donaldson", "Forsyth", "Hobkirk", "Galliland",
			"McAdam", "McClennan"
		};

		public string Avatar { get; private set; }

		GameObject ICharacterFacePresenter.FeaturesContainer => FeaturesContainer;

		public void SetButton(Action onClick)
		{
			// Clearing first makes each call replace the click handler rather than stack another
			// one on top.
			RandomAvatar.onClick.RemoveAllListeners();
			RandomAvatar.SetOnClick(onClick);
		}

		public void Random()
		{
			// The result indexes Options directly, so WithinRange must return a value below
			// Options.Length. The sprite is set here directly, and UpdateValueIndex then moves the
			// cycler's shown value to match; the same steps repeat for each piece below.
			var hairSpriteChoice = _randomUtility.WithinRange(0, _hair.Options.Length);
			AssignSprite(_hair.Options[hairSpriteChoice], _hair.Sprite);
			_hairSelect.UpdateValueIndex(hairSpriteChoice);

			var hatSpriteChoice = _randomUtility.WithinRange(0, _hat.Options.Length);
			AssignSprite(_hat.Options[hatSpriteChoice], _hat.Sprite);
			_hatSelect.UpdateValueIndex(hatSpriteChoice);

			var browSpriteChoice = _randomUtility.WithinRange(0, _brow.Options.Length);
			AssignSprite(_brow.Options[browSpriteChoice], _brow.Sprite);
			_browSelect.UpdateValueIndex(browSpriteChoice);

			var noseSpriteChoice = _randomUtility.WithinRange(0, _nose.Options.Length);
			AssignSprite(_nose.Options[noseSpriteChoice], _nose.Sprite);
			_noseSelect.UpdateValueIndex(noseSpriteChoice);

			var chinSpriteChoice = _randomUtility.WithinRange(0, _chin.Options.Length);
			AssignSprite(_chin.Options[chinSpriteChoice], _chin.Sprite);
			_chinSelect.UpdateValueIndex(chinSpriteChoice);

			var outfitSpriteChoice = _randomUtility.WithinRange(0, _outfit.Options.Length);
			AssignSprite(_outfit.Options[outfitSpriteChoice], _outfit.Sprite);
			_outfitSelect.UpdateValueIndex(outfitSpriteChoice);
		}

		public void RandomNameAndTitle()
		{
			RandomName();
			RandomTitle();
		}

		void RandomName()
		{
			string random = _randomUtility.RandomTake(Names.ToList());
			InputField.text = random;
		}

		private void RandomTitle()
		{
			// RandomInt is given the title count, and the index it returns is used against the
			// cycler filled with the same keys in the same order in Init.
			TitleCycler.UpdateValueIndex(_randomUtility.RandomInt(_titles.Keys.Count));
		}

		public void UpdateName()
		{
			if (_updateName != null)
				_updateName(Name);

			// After the name callback runs, focus moves to the hair cycler's transform object.
			_runtimeInputHandler.SetFirstSelected(_hairSelect.Trans.gameObject);
		}

		public override void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres)
		{
			UpdateName();
			// This second SetFirstSelected overrides the one inside UpdateName, so activation
			// leaves focus on the hair cycler's right arrow.
			_runtimeInputHandler.SetFirstSelected(_hairSelect.RightSelectedObject.gameObject);
			// Uses the presenter stored by Init, not the charPres argument, to clear and hide the
			// shared panel description.
			_characterCreationPresenter.PanelDescription.text = String.Empty;
			_characterCreationPresenter.PanelDescription.gameObject.SetActive(false);
			// The button below the title row is only known at activation, so those links are set
			// here rather than in Init.
			SetupLateNav(randomBtn);
		}

		private void AssignSprite(Sprite spriteToAssign, SpriteRenderer targetSprite)
		{
			targetSprite.sprite = spriteToAssign;
		}

		/// <summary>
		/// Init has to run before HandleActivation, Random or UpdateName, since all of them use the
		/// cyclers and data set here. Each call adds another RandomButton listener and creates six
		/// more cyclers.
		/// </summary>
		public void Init(AvatarPieceData hair, AvatarPieceData hat, AvatarPieceData brow, AvatarPieceData nose,
			AvatarPieceData chin, AvatarPieceData outfit, Action<HyperText> updateName, Dictionary<string, int> titles, ICharacterCreationPresenter characterPres)
		{
			_characterCreationPresenter = characterPres;
			_titles = titles;
			// The title cycler starts at index 0 and has no change callback; TitleLevel reads its
			// current title back on demand.
			TitleCycler.Init(String.Empty, _titles.Keys.ToArray(), 0, null);
			RandomButton.onClick.AddListener(() =>
			                                 {
			                                 	RandomNameAndTitle();
			                                 });
			_hair = hair;
			_hat = hat;
			_brow = brow;
			_nose = nose;
			_chin = chin;
			_outfit = outfit;
			_updateName = updateName;

			ButtonText.text = "Random avatar";
			SetButton(() =>
			          {
			          	Random();
			          });

			// Each cycler gets labels from CreateList and calls its Update method with the chosen
			// index. The cyclers must exist before the SetupNav calls below, which read their
			// arrow selectables.
			_hairSelect = _cyclerFactory.Create(FeaturesContainer);
			_hairSelect.Init("Hairstyle", CreateList(_hair.Options, "Hair"), 0, UpdateHair);
			_hatSelect = _cyclerFactory.Create(FeaturesContainer);
			_hatSelect.Init("Hat", CreateList(_hat.Options, "Hat"), 0, UpdateHat);

			_browSelect = _cyclerFactory.Create(FeaturesContainer);
			_browSelect.Init("Brow", CreateList(_brow.Options, "Brow"), 0, UpdateBrow);
			_noseSelect = _cyclerFactory.Create(FeaturesContainer);
			_noseSelect.Init("Nose", CreateList(_nose.Options, "Nose"), 0, UpdateNose);
			_chinSelect = _cyclerFactory.Create(FeaturesContainer);
			_chinSelect.Init("Chin", CreateList(_chin.Options, "Chin"), 0, UpdateChin);
			_outfitSelect = _cyclerFactory.Create(FeaturesContainer);
			_outfitSelect.Init("Outfit", CreateList(_outfit.Options, "Outfit"), 0, UpdateOutfit);

			// The pieces form a two-column grid of left and right arrows. Up and down move between
			// rows in the same column, and the two arrows of a row point at each other. Passing
			// null for a direction leaves that direction's current target in place, so the top row
			// keeps its existing up targets.
			SetupNav(_hairSelect.LeftSelectedObject, null, _hatSelect.LeftSelectedObject, _hairSelect.RightSelectedObject, null);
			SetupNav(_hairSelect.RightSelectedObject, null, _hatSelect.RightSelectedObject, null, _hairSelect.LeftSelectedObject);

			SetupNav(_hatSelect.LeftSelectedObject, _hairSelect.LeftSelectedObject, _browSelect.LeftSelectedObject, _hatSelect.RightSelectedObject, null);
			SetupNav(_hatSelect.RightSelectedObject, _hairSelect.RightSelectedObject, _browSelect.RightSelectedObject, null, _hatSelect.LeftSelectedObject);

			SetupNav(_browSelect.LeftSelectedObject, _hatSelect.LeftSelectedObject, _noseSelect.LeftSelectedObject, _browSelect.RightSelectedObject, null);
			SetupNav(_browSelect.RightSelectedObject, _hatSelect.RightSelectedObject, _noseSelect.RightSelectedObject, null, _browSelect.LeftSelectedObject);

			SetupNav(_noseSelect.LeftSelectedObject, _browSelect.LeftSelectedObject, _chinSelect.LeftSelectedObject, _noseSelect.RightSelectedObject, null);
			SetupNav(_noseSelect.RightSelectedObject, _browSelect.RightSelectedObject, _chinSelect.RightSelectedObject, null, _noseSelect.LeftSelectedObject);

			SetupNav(_chinSelect.LeftSelectedObject, _noseSelect.LeftSelectedObject, _outfitSelect.LeftSelectedObject, _chinSelect.RightSelectedObject, null);
			SetupNav(_chinSelect.RightSelectedObject, _noseSelect.RightSelectedObject, _outfitSelect.RightSelectedObject, null, _chinSelect.LeftSelectedObject);

			// Both outfit arrows lead down to RandomAvatar, which leads down to the title cycler's
			// left arrow.
			SetupNav(_outfitSelect.LeftSelectedObject, _chinSelect.LeftSelectedObject, RandomAvatar, _outfitSelect.RightSelectedObject, null);
			SetupNav(_outfitSelect.RightSelectedObject, _chinSelect.RightSelectedObject, RandomAvatar, null, _outfitSelect.LeftSelectedObject);

			SetupNav(RandomAvatar, _outfitSelect.LeftSelectedObject, TitleCycler.LeftArrow, null, null);
			// The name field sits between RandomAvatar above and RandomButton below, with the
			// title's right arrow to its left.
			SetupNav(InputField, RandomAvatar, RandomButton, null, TitleCycler.RightArrow);
			InputField.onValueChanged.AddListener(a => InputTextChange());
		}

		public void InputTextChange()
		{
			// The placeholder is shown only while the field is empty and is blanked as soon as any
			// text is typed.
			Placeholder.text = string.IsNullOrEmpty(InputField.text) ? _placeholder : string.Empty;
		}
		
		private void SetupLateNav(Button downButton)
		{
			// Completes the title row: both arrows and RandomButton lead down to the button passed
			// in at activation.
			SetupNav(TitleCycler.LeftArrow, RandomAvatar, downButton, TitleCycler.RightArrow, null);
			SetupNav(TitleCycler.RightArrow, RandomAvatar, downButton, InputField, TitleCycler.LeftArrow);
			SetupNav(RandomButton, InputField, downButton, null, TitleCycler.RightArrow);
		} 

		private void SetupNav(Selectable navFrom, Selectable navUpTo, Selectable navDownTo, Selectable navRightTo, Selectable navLeftTo)
		{
			// Navigation is a struct, so this is a copy; the changes only take effect when it is
			// assigned back at the end.
			var nav = navFrom.navigation;
			// Forcing Explicit mode makes Unity use the selectOn targets set here instead of
			// choosing neighbours automatically.
			if (nav.mode != Navigation.Mode.Explicit)
			{
				nav.mode = Navigation.Mode.Explicit;
			}

			if (navUpTo != null)
			{
				nav.selectOnUp = navUpTo;
			}

			if (navDownTo != null)
			{
				nav.selectOnDown = navDownTo;
			}

			if (navLeftTo != null)
			{
				nav.selectOnLeft = navLeftTo;
			}

			if (navRightTo != null)
			{
				nav.selectOnRight = navRightTo;
			}

			navFrom.navigation = nav;

		}

		/// <summary>
		/// Null sprites are labelled "None". Before the first null, entries are numbered i + 1;
		/// after it, they are numbered i. For example, [null, a, b] gives "None", "Hair 1", "Hair
		/// 2", and [a, null, b] gives "Hair 1", "None", "Hair 2".
		/// </summary>
		private string[] CreateList(Sprite[] sprites, string label)
		{
			var list       = new List<string>();
			var hasNullVal = false;
			for (int i = 0; i < sprites.Count(); i++)
			{
				if (sprites[i] == null)
				{
					list.Add("None");
					hasNullVal = true;
				}
				else
				{
					var offset = hasNullVal ? i : i + 1;
					list.Add(label + " " + offset);
				}
			}
			return list.ToArray();
		}

		private void UpdateHair(int i)
		{
			// A negative index clears the sprite; any other index must be within Options, and the
			// same rule holds for the five methods below.
			_hair.Sprite.sprite = i < 0 ? null : _hair.Options[i];
		}

		private void UpdateHat(int i)
		{
			_hat.Sprite.sprite = i < 0 ? null : _hat.Options[i];
		}

		private void UpdateBrow(int i)
		{
			_brow.Sprite.sprite = i < 0 ? null : _brow.Options[i];
		}

		private void UpdateNose(int i)
		{
			_nose.Sprite.sprite = i < 0 ? null : _nose.Options[i];
		}

		private void UpdateChin(int i)
		{
			_chin.Sprite.sprite = i < 0 ? null : _chin.Options[i];
		}

		private void UpdateOutfit(int i)
		{
			_outfit.Sprite.sprite = i < 0 ? null : _outfit.Options[i];
		}

		/// <summary>
		/// The raw text of the field, whether typed by the player or filled by RandomName.
		/// </summary>
		public string CharacterName => InputField.text;

		public int? TitleLevel
		{
			get
			{
				// Returns null when the cycler gives an empty string or a title that is not a key
				// in the dictionary from Init.
				string str = TitleCycler.ReturnTitle();
				if (!string.IsNullOrEmpty(str) && _titles.ContainsKey(str))
				{
					return _titles[str];
				}

				return null;
			}
		}

	}
}
