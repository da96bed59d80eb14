/*
 * Declares a disposable menu button presenter: it reports clicks as a UniRx stream of Unit values
 * and lets callers set the text, the interactivity and the Unity Button itself.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using System;
using UniRx;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
	public interface IMenuButtonPresenter : IPresenter, IDisposable
	{
		IObservable<Unit> WhenClickButton { get; }

		string ButtonText { get; set; }
		void DeactivateButton();
		void SetButtonInteractable(bool interactable);
		Button Button { get; set; }
		bool CurrentlySelected { get; }
	}
}
