/*
 * A labelled toggle row. Init writes the label and the starting value, then subscribes the
 * caller's callback. SetToggle changes the value afterwards.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Tutorial
{
	public class TutorialToggleField: Presenter, ITutorialToggleField
	{
		public HyperText Label;
		public Toggle Toggle;

		Toggle ITutorialToggleField.ToggleSelectable
		{
			get { return Toggle; }
			set { Toggle = value; }
		}
		public void Init(string label, bool initialValue, UnityAction<bool> changeCallback)
		{
			Label.text = label;
			Toggle.isOn = initialValue;
			// The listener is added after isOn is set, so the initial value does not fire the
			// callback. Each Init call adds one more listener.
			Toggle.onValueChanged.AddListener(changeCallback);
		}

		public void SetToggle(bool turnOn)
		{
			// Unlike Init, this fires the registered change callbacks when the value changes.
			Toggle.isOn = turnOn;
		}

		public override string PrefabPath { get { return "Prefabs/UI/Views/Generic/Tutorial/TutorialToggleField"; } }
	}
}
