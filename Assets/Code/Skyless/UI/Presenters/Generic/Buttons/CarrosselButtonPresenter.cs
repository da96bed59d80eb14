/*
 * A carousel button that plays a select sound on each click and exposes its clicks as an
 * observable. It marks itself selected by becoming non-interactable, and destroys its GameObject
 * on dispose.
 */
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons
{
    public class CarrosselButtonPresenter : Presenter, ICarrosselButtonPresenter
    {
        [Inject]
        private ISFXService _sfxService;

        public Button Button;
        public AudioClip ClickSFX;

        Button ICarrosselButtonPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        private void Start()
        {
            // The sound listener is added once in Start, separately from the observable, so it
            // plays alongside whatever callers subscribe.
            Button.onClick.AddListener(() =>
            {
                _sfxService.PlaySelectSfx(ClickSFX);
            });
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Buttons/CarrosselButton";

        System.IObservable<Unit> ICarrosselButtonPresenter.WhenClickButton => Button.OnClickAsObservable();

        /// <summary>
        /// A selected button cannot be clicked until it is unselected.
        /// </summary>
        public void MarkSelected(bool isSelected)
        {
            Button.interactable = !isSelected;
        }

        public override void Dispose()
        {
            base.Dispose();
            Object.Destroy(this.gameObject);
        }
    }
}
