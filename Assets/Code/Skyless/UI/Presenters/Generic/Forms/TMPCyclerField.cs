/*
 * Cycles through a list of strings with two arrow buttons, showing a title and the current entry
 * in TextMeshPro texts and reporting each new index to a callback. Init stores the list, wires the
 * buttons and asks the input handler to link the arrows for horizontal navigation.
 * MapVerticalNavigation links them to the arrows of another field above. The arrows wrap at both
 * ends and do nothing when the list is empty.
 */
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms {

	public class TMPCyclerField : Presenter, ITMPCyclerField {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/Forms/TMPCyclerField";

		[Inject] private IRuntimeInputHandler _runtimeInputHandler;
		
		public TextMeshProUGUI Title;
		public TextMeshProUGUI Label;
		public Button LeftArrow;
		public Button RightArrow;

		private string[] _values;
		private int _valueIndex;
		private UnityAction<int> _action;

		Button ITMPCyclerField.LeftSelectedObject => LeftArrow;
		Button ITMPCyclerField.RightSelectedObject => RightArrow;

		public int GetIndex() {
			return _valueIndex;
		}

		public void Init(string label, string[] values, int currentIndex, UnityAction<int> changeCallback) {
			Title.text = label;
			_action = changeCallback;
			_valueIndex = currentIndex;
			_values = values;

			// With no values a fixed message is shown instead; otherwise currentIndex must lie
			// within values.
			Label.text = _values.Length > 0 ? _values[_valueIndex] : "No Controllers Detected";

			// Clearing old listeners means a repeated Init leaves one handler on each arrow.
			LeftArrow.onClick.RemoveAllListeners();
			RightArrow.onClick.RemoveAllListeners();

			LeftArrow.onClick.AddListener(() => { ButtonLeft(); });
			RightArrow.onClick.AddListener(() => { ButtonRight(); });
			
			_runtimeInputHandler.MapHorizontalNavigation(LeftArrow, RightArrow);
		}

		/// <summary>
		/// Pairs left with left and right with right, so moving vertically keeps the same side.
		/// </summary>
		public void MapVerticalNavigation(ITMPCyclerField upper) {
			_runtimeInputHandler.MapVerticalNavigation(upper.LeftSelectedObject, LeftArrow);
			_runtimeInputHandler.MapVerticalNavigation(upper.RightSelectedObject, RightArrow);
		}

		private void ButtonRight() {
			if (_values.Length == 0) {
				return;
			}
			// Past the last entry the index returns to 0: with four values, 3 goes to 0.
			int next = _valueIndex + 1;
			if (next > _values.Length - 1) {
				next = 0;
			}
		
			_valueIndex = next;
			_action?.Invoke(_valueIndex);
			UpdateLabel();
		}

		private void ButtonLeft() {
			if (_values.Length == 0) {
				return;
			}
			// Before the first entry the index moves to the last: with four values, 0 goes to 3.
			int next = _valueIndex;
			if (_valueIndex > 0) {
				next -= 1;
			} else {
				next = _values.Length - 1;
			}

			_valueIndex = next;
			_action?.Invoke(_valueIndex);
			UpdateLabel();
		}

		public string ReturnTitle() {
			return _values[_valueIndex];
		}

		/// <summary>
		/// Redraws the label without calling the change callback; newIndex is not range checked.
		/// </summary>
		public void UpdateValueIndex(int newIndex) {
			_valueIndex = newIndex;
			UpdateLabel();
		}

		/// <summary>
		/// Stops at the first match; an unknown value leaves the current index.
		/// </summary>
		public void SetIndexByValue(string value) {
			int i = 0;
			foreach (string label in _values) {
				if (label == value) {
					UpdateValueIndex(i);
					return;
				}

				i++;
			}
		}

		private void UpdateLabel() {
			Label.text = _values[_valueIndex];
		}
	}
}
