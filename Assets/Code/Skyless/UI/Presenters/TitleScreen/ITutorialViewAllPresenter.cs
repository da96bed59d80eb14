/*
 * Declares a disposable tutorial list presenter. Init takes a title and a callback for leaving the
 * controls view, and the footer and tip containers are settable.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
	public interface ITutorialViewAllPresenter : IPresenter, IDisposable
	{
		void Init(string title, Action backFromControls);
		void BackFromControls();

		RectTransform FooterContainer { get; set; }

		RectTransform TipContainer { get; set; }
	}
}
