/*
 * Shows a modal that lists requirement buttons and changes its body text to match the selected
 * button. Init marks the game state as in a modal and starts an empty button-to-text map.
 * StoreButton fills the map, and once the caller sets SetupComplete, LateUpdate copies the
 * selected button's text into Body. Close clears the modal flag and destroys the modal.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using Skyless.Assets.Code.Skyless.Game.Services;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class QualityInfoModalPresenter : Presenter, IQualityInfoModalPresenter
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/Choice Requirements";

        [Inject]
        private IGameState _gameState;

        public TextMeshProUGUI Title;
        public TextMeshProUGUI Body;
        public RectTransform Buttons;
        public RectTransform RequirementContainer;
        public GameObject NavInfo;
        private bool _setupComplete;

        bool IQualityInfoModalPresenter.SetupComplete { get => _setupComplete; set => _setupComplete = value; }
        GameObject IQualityInfoModalPresenter.NavInfo { get => NavInfo; set => NavInfo = value; }
        RectTransform IQualityInfoModalPresenter.RequirementContainer => RequirementContainer;

        /// <summary>
        /// Created fresh by Init, so StoreButton must not be called before Init.
        /// </summary>
        private Dictionary<Button, string> _reqInfo;

        public RectTransform ButtonContainer()
        {
            return Buttons;
        }

        /// <summary>
        /// _setupComplete is reset so LateUpdate stays idle until the caller finishes adding
        /// buttons and sets SetupComplete.
        /// </summary>
        public void Init(string title, string content)
        {
            _setupComplete = false;
            Title.text = title;
            Body.text = content;
            _gameState.InModal = true;
            _reqInfo = new Dictionary<Button, string>();
        }

        /// <summary>
        /// The modal flag is cleared before the object is destroyed.
        /// </summary>
        public void Close()
        {
            _gameState.InModal = false;
            Destroy(this.gameObject);
        }

        /// <summary>
        /// Dictionary.Add throws if the same button is stored twice.
        /// </summary>
        public void StoreButton(Button btn, string description)
        {
            _reqInfo.Add(btn, description);
        }

        /// <summary>
        /// While a selection exists, the first pair whose button is the selected object supplies
        /// the text. When the selection is not a stored button, FirstOrDefault gives a default pair
        /// whose Value is null, and that null is assigned to Body. The comparison avoids rewriting
        /// Body every frame when the text is unchanged.
        /// </summary>
        void LateUpdate()
        {
            if (!_setupComplete) { return; }

            if (EventSystem.current.currentSelectedGameObject != null)
            {
                var requirementText = _reqInfo.Where(x => EventSystem.current.currentSelectedGameObject == x.Key.gameObject).FirstOrDefault();
                if (Body.text != requirementText.Value)
                {
                    Body.text = requirementText.Value;
                }
            }

        }
    }
}
