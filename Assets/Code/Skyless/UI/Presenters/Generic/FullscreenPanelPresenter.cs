/*
 * Hosts a full-screen panel with two containers and an Animator, tracking through a shared
 * game-state flag whether it is open. Registering the fade-in callback or calling CallOnFadeIn
 * sets the flag, and destroying the object clears it. FadeAndDestroy and FadeAndDestroyTutorial
 * store a callback and start an animation, and CallOnDestroy and CallOnFadeIn run the stored
 * callbacks.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic {
	public class FullscreenPanelPresenter : Presenter, IFullscreenPanelPresenter {
		public override string PrefabPath => "Prefabs/UI/Views/Generic/Panel-fullscreen";
		
		[Inject] private IGameState _gameState;
		
		public RectTransform Container;
		public RectTransform FullscreenContainer;
		public Animator Animator;
		
		private const string FadeOutAnim = "FadeOut";
		private const string TutorialFadeOut = "FadeFromBlackFullscreen";
		
		RectTransform IFullscreenPanelPresenter.Container => Container;
		RectTransform IFullscreenPanelPresenter.FullscreenContainer => FullscreenContainer;
		
		private Action _fadeoutCallback;
		private Action _fadeinCallback;

		/// <summary>
		/// Clears the open flag before the base teardown runs, whether or not a fade came first.
		/// </summary>
		public override void OnDestroy() {
			_gameState.FullScreenPanelOpen = false;
			base.OnDestroy();
		}

		/// <summary>
		/// Only the callback is stored here; it runs when CallOnDestroy is called, not when the
		/// animation starts, and a second call replaces it.
		/// </summary>
		public void FadeAndDestroy(Action callback) {
			_fadeoutCallback = callback;
			Animator.Play(FadeOutAnim);
		}
		
		public void FadeAndDestroyTutorial(Action callback) {
			_fadeoutCallback = callback;
			Animator.Play(TutorialFadeOut);
		}

		public void CallOnDestroy() {
			_fadeoutCallback?.Invoke();
		}

		public void CallOnFadeIn() {
			_gameState.FullScreenPanelOpen = true;
			_fadeinCallback?.Invoke();
		}

		/// <summary>
		/// Marks the panel open as soon as the callback is registered, before CallOnFadeIn sets the
		/// flag again.
		/// </summary>
		public void SetFadeInCallback(Action callback) {
			_gameState.FullScreenPanelOpen = true;
			_fadeinCallback = callback;
		}
	}
}
