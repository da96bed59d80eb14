/*
 * Scrolls one credits entry up the screen and triggers the next one. InitCreditEntry sets the text
 * and callbacks and marks the entry ready. From then on, Update moves it up each frame. Once its y
 * passes the gutter, it calls the stored action once to spawn the next entry, then stops moving
 * after passing the screen top by 1000. An entry with neither a title nor names shows the splitter
 * instead.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Credits
{

    public class CreditEntryPresenter : Presenter, ICreditEntryPresenter
    {
        #region Member Variables (BASE : Presenter)

        ICreditsPresenter _creditsPresenter;
        ICreditEntryPresenter _nextEntryPresenter;

        /// <summary>
        /// Screen height, read when the instance is created.
        /// </summary>
        private float ScreenTop = Screen.height;

        public GameObject Splitter;
        public Candlelight.UI.HyperText TitleText;
        public Candlelight.UI.HyperText NameText;

        #endregion

        private bool _scriptReady = false;

        /// <summary>
        /// Units per second, recomputed each frame by SetSrollSpeed.
        /// </summary>
        public int ScrollSpeed;
        public bool HasSpawnedAnother = false;
        /// <summary>
        /// World y past which the next entry is spawned.
        /// </summary>
        int _spawnGutter;
        Action _onDeathAction;

        #region Public Methods

        public void InitCreditEntry(string title, string names, Action onDeathAction, int gutter, ICreditsPresenter creditsPres)
        {
            _creditsPresenter = creditsPres;

            if ((string.IsNullOrEmpty(title) && string.IsNullOrEmpty(names)))
            {
                TitleText.text = string.Empty;
                NameText.text = string.Empty;
            }
            else
            {
                // An empty title becomes a bare newline, while the names are still wrapped in
                // their tag.
                TitleText.text = string.IsNullOrEmpty(title) ? "\n" : "<sub3>" + title + "</sub3>";
                NameText.text = "<sub2>" + names + "</sub2>";
            }

            _onDeathAction = onDeathAction;
            _spawnGutter = gutter;

            DelayedAwake();
            _scriptReady = true;
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Credits/CreditEntry"; }
        }

        private void DelayedAwake()
        {
            // Both texts are empty only in the blank case of InitCreditEntry, which turns this
            // entry into a splitter.
            if ((string.IsNullOrEmpty(TitleText.text) && string.IsNullOrEmpty(NameText.text)))
            {
                Splitter.SetActive(true);
            }

            SetSrollSpeed();
        }

        private void Update()
        {
            if (_scriptReady == false || reachedTarget) return;

            // Example: at 100 units per second and 60 frames per second, the entry rises about
            // 1.67 units per frame.
            transform.Translate((Vector3.up * ScrollSpeed) * Time.deltaTime);

            SetSrollSpeed();

            if (HasSpawnedAnother == false)
            {
                if (gameObject.transform.position.y > _spawnGutter)
                {
                    SpawnAnother();
                }
            }
            else
            {

                if(gameObject.transform.position.y > ScreenTop + 1000)
                {
                    reachedTarget = true;
                }                
            }
        }

        public void SetSrollSpeed()
        {            
            // 550 while Space is held or the credits panel asks for a speedup, otherwise 100. It
            // reads the panel set by InitCreditEntry.
            ScrollSpeed = Input.GetKey(KeyCode.Space) || _creditsPresenter.ShouldSpeedup ? 550 : 100;
        }

        private bool reachedTarget = false;

        /// <summary>
        /// Calls the action before setting the flag, and Update checks the flag, so it spawns only
        /// once per entry.
        /// </summary>
        public void SpawnAnother()
        {
            _onDeathAction();
            HasSpawnedAnother = true;
        }

        #endregion
    }
}
