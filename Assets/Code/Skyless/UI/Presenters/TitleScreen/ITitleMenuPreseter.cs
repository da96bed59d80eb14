/*
 * Declares a disposable title menu presenter. It is initialised with the game version string,
 * moves a highlighter onto a target RectTransform and sets up the first menu item.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
	public interface ITitleMenuPresenter : IPresenter, IDisposable
	{
		void DestroyMenuScreen();
		void Initialise(string gameVersion);

		GameObject ButtonContainerObject { get; }

		void MoveHighlighter(RectTransform target);
		void SetupFirstMenuItem(GameObject item);
	}
}
