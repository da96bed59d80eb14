/*
 * Fills a modal message with a title and body, and exposes the containers that callers fill with
 * equipment summaries and buttons. Init sets the shared modal flag, and Close clears it before
 * destroying the object, so the flag stays set until Close is called.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic {
	public class EquipmentMessagePresenter : Presenter, IEquipmentMessagePresenter {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/EquipmentMessage";

		[Inject] private IGameState _gameState;
	
		public TextMeshProUGUI Title;
		public TextMeshProUGUI Body;
		public RectTransform EquipmentSummaryContainer;
		public RectTransform Buttons;

		public RectTransform EquipmentContainer() {
			return EquipmentSummaryContainer;
		}

		public RectTransform ButtonContainer() {
			return Buttons;
		}
	
		public void Init(string title, string content) {
			Title.text = title;
			Body.text = content;
			_gameState.InModal = true;
		}
	
		public void Close() {
			_gameState.InModal = false;
			Object.Destroy(gameObject);
		}
	}
}
