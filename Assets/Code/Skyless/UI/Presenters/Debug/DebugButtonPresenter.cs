/*
 * A debug button view that exposes its label as a string, its clicks as an observable and its
 * interactable flag, and destroys its own GameObject when disposed.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    class DebugButtonPresenter : Presenter, IDebugButtonPresenter
    {
        public Button Button;

        public Text ButtonTextInspector;

        public string ButtonText
        {
            get { return ButtonTextInspector.text; }
            set { ButtonTextInspector.text = value; }
        }

        public override string PrefabPath => "Prefabs/UI/Views/Debug/DebugButton";

        /// <summary>
        /// Each read builds a fresh observable from the button's click event.
        /// </summary>
        System.IObservable<Unit> IDebugButtonPresenter.WhenClickButton => Button.OnClickAsObservable();

        public void SetInteractable(bool interactable)
        {
            Button.interactable = interactable;
        }

        public override void Dispose()
        {
            // Base cleanup runs before the GameObject is destroyed.
            base.Dispose();
            Object.Destroy(this.gameObject);
        }
    }
}
