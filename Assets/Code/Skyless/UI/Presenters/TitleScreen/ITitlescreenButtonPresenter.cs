/*
 * Declares a disposable title screen button presenter. It reports clicks as Unit values and
 * selection as PointerEventData streams, and has settable text and interactivity.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
	public interface ITitlescreenButtonPresenter : IPresenter, IDisposable
	{
		IObservable<Unit> WhenClickButton { get; }

		IObservable<PointerEventData> WhenSelectButton { get; }

		string ButtonText { get; set; }

		void SetInteractable(bool interactable);
	}
}
