/*
 * Hosts the credits panel and drives the creation of entries. Init stores the add-block action,
 * resets the speedup and CanAdd flags, marks the panel ready and shows the gamepad info when a
 * gamepad is active. Update then calls the action at most once per frame whenever CanAdd is true.
 * Entries read ShouldSpeedup to choose their scroll speed. FadeAndDestroy plays the fade-out
 * animation and keeps a callback that CallOnDestroy later runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Newtonsoft.Json;
using UnityEngine;

using Zenject;

using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Credits
{

    public class CreditsPresenter : Presenter, ICreditsPresenter
    {
        #region Member Variables (BASE : Presenter)

        [Inject] private IGameState _gameState;

        public RectTransform Container;

        RectTransform ICreditsPresenter.Container
        {
            get { return Container; }
        }

        #region Animation

        public Animator Animator;

        const string FadeOutAnim = "FadeOut";

        /// <summary>
        /// Set by FadeAndDestroy and run by CallOnDestroy if it is not null.
        /// </summary>
        Action _fadeoutCallback;

        #endregion

        #region Control Info

        public GameObject GamepadInfo;
        public GameObject KeyboardInfo;

        #endregion

        #endregion

        #region Public Methods

        public void FadeAndDestroy(Action callback)
        {
            _fadeoutCallback = callback;

            Animator.Play(FadeOutAnim);
        }

        public void CallOnDestroy()
        {
            if (_fadeoutCallback != null)
                _fadeoutCallback();
        }

        public void CallOnFadeIn()
        {

        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Credits/Credits-panel"; }
        }

        bool scriptReady = false;

        Action _addBlock;

        /// <summary>
        /// The action is stored before scriptReady is set, so Update never calls a null action.
        /// </summary>
        public void Init(Action addBlock)
        {
            _addBlock = addBlock;

            DelayedStart();
            scriptReady = true;

            GamepadInfo.SetActive(_gameState.GamepadActive.Value);
        }

        private void DelayedStart()
        {
            ShouldSpeedup = false;
            _generateIndex = 0;

            CanAdd = true;

            // Starts a coroutine that only waits four seconds.
            StartCoroutine(WaitForExitOptions());
        }

        IEnumerator WaitForExitOptions()
        {
            yield return new WaitForSeconds(4);
        }

        private void Update()
        {
            if (scriptReady == false) return;

            // The flag is cleared before the call, so the action, or anyone using
            // ICreditsPresenter.CanAdd, can set it again to request another block on a later
            // frame.
            if (CanAdd)
            {
                CanAdd = false;
                _addBlock();
            }
        }

        int _generateIndex = 0;

        /// <summary>
        /// Public fields that back the interface properties. Update ignores CanAdd until Init has
        /// run.
        /// </summary>
        public bool CanAdd = true;
        public bool ShouldSpeedup = false;

        bool ICreditsPresenter.CanAdd
        {
            get { return CanAdd; }
            set { CanAdd = value; }
        }


        bool ICreditsPresenter.ShouldSpeedup
        {
            get { return ShouldSpeedup; }
            set { ShouldSpeedup = value; }
        }



        #endregion
    }
}
