/*
 * Declares a disposable presenter for one saved-game entry. InitSaveGameProperties fills it from
 * four strings, which it shows through HyperText fields and a RawImage.
 */
using System;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
	public interface ISaveGamePresenter : IPresenter, IDisposable
	{
		void InitSaveGameProperties(
			string captainsName,
			string location,
			string savedOn,
			string gameVersion);

		GameObject ControlsObject { get; }

		HyperText CaptainsName { get; }

		HyperText Details { get; }

		RawImage Image { get; set; }

		/// <summary>
		/// This selection flag is settable, while the one on IMenuButtonPresenter is read-only.
		/// </summary>
		bool CurrentlySelected { get; set; }
	}
}
