/*
 * Wraps a Unity Button for the title menu. Each click plays an injected sound effect. The label
 * text is exposed as a property. Through its interface, it also exposes the click and
 * pointer-enter events as reactive streams.
 */
using System;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public class TitlescreenButtonPresenter : Presenter, ITitlescreenButtonPresenter
    {
        /// <summary>
        /// Filled in by Zenject injection, so this presenter must be created through the container
        /// for the click sound to work.
        /// </summary>
        [Inject] private ISFXService _sfxService;
        public Button Button;
        public Text ButtonTextInspector;
        public AudioClip ClickSFX;
        public string ButtonText
        {
            get => ButtonTextInspector.text;
            set => ButtonTextInspector.text = value;
        }


        void Start()
        {
            // The listener is registered in Start, so clicks that happen before Start runs play no
            // sound.
            Button.onClick.AddListener(() => { _sfxService.PlaySelectSfx(ClickSFX, false); });
        }

        public override string PrefabPath => "Prefabs/UI/Views/TitleScreen/TitleScreenButton";

        public void SetInteractable(bool interactable)
        {
            Button.interactable = interactable;
        }

        /// <summary>
        /// Each access builds a fresh observable over onClick, so every subscriber gets its own
        /// listener.
        /// </summary>
        IObservable<Unit> ITitlescreenButtonPresenter.WhenClickButton => Button.OnClickAsObservable();
        /// <summary>
        /// Driven by pointer-enter only, so a selection made by keyboard or gamepad does not emit
        /// here.
        /// </summary>
        IObservable<PointerEventData> ITitlescreenButtonPresenter.WhenSelectButton => Button.OnPointerEnterAsObservable();

        public override void Dispose()
        {
            // Base cleanup runs before the game object is destroyed.
            base.Dispose();
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
