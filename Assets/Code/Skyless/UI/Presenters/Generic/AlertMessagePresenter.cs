/*
 * Shows a modal alert with a title and body and exposes a container for buttons the caller
 * creates. It keeps the injected game state's InModal flag in step with the alert's lifetime.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class AlertMessagePresenter : Presenter, IAlertMessagePresenter
    {
        [Inject]
        private IGameState _gameState;

        public TextMeshProUGUI      Title;
        public TextMeshProUGUI      Body;
        public RectTransform        Buttons;
        
        public override string PrefabPath                                                           => "Prefabs/UI/Views/Generic/AlertMessage";

        public RectTransform ButtonContainer()
        {
            return Buttons;
        }

        public void Init(string title, string content)
        {
            Title.text      = title;
            Body.text       = content;
            // Init raises the modal flag and only Close lowers it, so destroying the alert by any
            // other route leaves InModal set.
            _gameState.InModal = true;
        }

        public void Close()
        {
            _gameState.InModal = false;
            Destroy(this.gameObject);
        }
    }
}
