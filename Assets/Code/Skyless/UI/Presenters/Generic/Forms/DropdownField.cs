/*
 * Shows a labelled Unity dropdown built from a string array and forwards each selection index to a
 * caller's callback. Init and UpdateValueIndex both set the separate DropdownLabel text from the
 * chosen option.
 */
using System.Linq;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms {
	public class DropdownField : Presenter, IDropdownField {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/Forms/DropdownField";
	
		public HyperText Label;
		public Text DropdownLabel;
		public Dropdown Dropdown;

		GameObject IDropdownField.Dropdown => Dropdown.gameObject;

		Dropdown IDropdownField.DropwdownSelectable {
			get => Dropdown;
			set => Dropdown = value;
		}

		public void Init(string label, string[] values, int currentIndex, UnityAction<int> changeCallback) {
			Label.text = label;
			// Each string becomes one option in order, so currentIndex and callback indices match
			// positions in values.
			Dropdown.options = values.Select(x => new Dropdown.OptionData { text = x }).ToList();
			Dropdown.value = currentIndex;
			DropdownLabel.text = Dropdown.options[currentIndex].text;
			// Dropdown.value is set above before this listener is added, so the initial index does
			// not reach changeCallback.
			Dropdown.onValueChanged.AddListener(changeCallback);
		}

		/// <summary>
		/// Only the separate label text changes; Dropdown.value and the callback are left as they
		/// are.
		/// </summary>
		public void UpdateValueIndex(int newIndex) {
			DropdownLabel.text = Dropdown.options[newIndex].text;
		}
	}
}
