/*
 * Wraps one menu Button. Every click plays the shared click sound through the injected SFX
 * service, clicks are also exposed as an observable for callers, and a selection flag follows
 * EventSystem select and deselect events. Dispose runs the base disposal and then destroys the
 * button's GameObject.
 */
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public class MenuButtonPresenter : Presenter, IMenuButtonPresenter, ISelectHandler, IDeselectHandler
    {
        [Inject] private ISFXService _sfxService;
        public Button Button;
        public TMPro.TextMeshProUGUI ButtonTextInspector;
        public AudioClip ClickSFX;

        public string ButtonText
        {
            get => ButtonTextInspector.text;
            set => ButtonTextInspector.text = value;
        }
        
        Button IMenuButtonPresenter.Button
        {
            get => Button;
            set => Button = value;
        }
        /// <summary>
        /// Reflects the last select or deselect event this button received.
        /// </summary>
        bool IMenuButtonPresenter.CurrentlySelected => _currentlySelected;
        

        private bool _currentlySelected;
        
        void Start()
        {
            // The sound listener is added in Start, so it plays in addition to anything subscribed
            // through WhenClickButton.
            Button.onClick.AddListener(() =>
            {
                _sfxService.Play(_sfxService.SFXList.ButtonClick);
            });
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Button";

        System.IObservable<UniRx.Unit> IMenuButtonPresenter.WhenClickButton => Button.OnClickAsObservable();
        
        /// <summary>
        /// Has the same effect as SetButtonInteractable(false).
        /// </summary>
        public void DeactivateButton()
        {
            Button.interactable = false;
        }

        public void SetButtonInteractable(bool interactable)
        {
            Button.interactable = interactable;
        }

        public void OnSelect(BaseEventData eventData)
        {
            _currentlySelected = true;
        }

        public void OnDeselect(BaseEventData eventData)
        {
            _currentlySelected = false;
        }
        
        public override void Dispose()
        {
            base.Dispose();
            Object.Destroy(gameObject);
        }
    }
}
