/*
 * Declares a disposable menu presenter with an Initialise step, a DestroyMenuScreen teardown and
 * the GameObject that holds its buttons.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
	public interface IMenuPresenter : IPresenter, IDisposable
	{
		void DestroyMenuScreen();
		void Initialise();

		GameObject ButtonContainerObject { get; }
	}
}
