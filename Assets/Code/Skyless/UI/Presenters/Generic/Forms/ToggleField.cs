/*
 * Shows a labelled Unity toggle, sets its starting state and forwards later changes to a caller's
 * callback.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms {
	public class ToggleField : Presenter, IToggleField {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/Forms/ToggleField";
	
		public HyperText Label;
		public Toggle Toggle;

		Toggle IToggleField.ToggleSelectable {
			get => Toggle;
			set => Toggle = value;
		}

		public void Init(string label, bool initialValue, UnityAction<bool> changeCallback) {
			Label.text = label;
			// Set before the listener is added, so the starting value does not reach
			// changeCallback.
			Toggle.isOn = initialValue;
			Toggle.onValueChanged.AddListener(changeCallback);
		}

		/// <summary>
		/// Setting isOn here runs the callback added in Init whenever the state actually changes.
		/// </summary>
		public void SetToggle(bool turnOn) {
			Toggle.isOn = turnOn;
		}
	}
}
