/*
 * A debug button for a timer quality that shows a name label and a separate level label. It
 * exposes clicks as an observable and its interactable flag, and destroys its own GameObject on
 * dispose.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    class TimerButtonPresenter : Presenter, ITimerButtonPresenter
    {
        public Button Button;

        public Text ButtonTextInspector;

        public Text Level;

        public string ButtonText
        {
            get { return ButtonTextInspector.text; }
            set { ButtonTextInspector.text = value; }
        }

        /// <summary>
        /// Reads and writes the level label directly, so the value is whatever text the caller last
        /// set.
        /// </summary>
        public string LevelText
        {
            get { return Level.text; }
            set { Level.text = value; }
        }

        public override string PrefabPath => "Prefabs/UI/Views/Debug/TimerQButton";

        System.IObservable<Unit> ITimerButtonPresenter.WhenClickButton => Button.OnClickAsObservable();

        public void SetInteractable(bool interactable)
        {
            Button.interactable = interactable;
        }

        public override void Dispose()
        {
            base.Dispose();
            Object.Destroy(this.gameObject);
        }
    }
}
