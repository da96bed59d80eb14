/*
 * A full-screen container that keeps the game state's FullScreenPanelOpen flag set while it lives.
 * Callbacks are stored first and run later when CallOnFadeIn or CallOnDestroy is called.
 * FadeAndDestroy stores its callback and starts the FadeOut animation state.
 */
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using System;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class CreationFullScreenPresenter : Presenter, ICreationFullScreenPresenter
    {
        [Inject]
        private IGameState _gameState;

        public RectTransform    Container;
        public Animator         Animator;

        private const string FadeOutAnim = "FadeOut";
        private Action _fadeoutCallback;
        private Action _fadeinCallback;

        /// <summary>
        /// Clears the flag on destruction so that it does not stay set after the panel is gone.
        /// </summary>
        public override void OnDestroy()
        {
            _gameState.FullScreenPanelOpen = false;
            base.OnDestroy();
        }

        RectTransform ICreationFullScreenPresenter.Container => Container;

        public void FadeAndDestroy(Action callback)
        {
            _fadeoutCallback = callback;
            Animator.Play(FadeOutAnim);
        }

        /// <summary>
        /// Runs only the stored fade-out callback. Nothing in this class destroys the GameObject.
        /// </summary>
        public void CallOnDestroy()
        {
            _fadeoutCallback?.Invoke();
        }

        public void CallOnFadeIn()
        {
            _gameState.FullScreenPanelOpen = true;
            _fadeinCallback?.Invoke();
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/Creation-fullscreen";

        public void SetFadeInCallback(Action callback)
        {
            _gameState.FullScreenPanelOpen = true;
            _fadeinCallback = callback;
        }
    }
}
