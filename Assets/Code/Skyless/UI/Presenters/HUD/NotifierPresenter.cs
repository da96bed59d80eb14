/*
 * Controls the HUD badge that tells the player how many storylets are available. Awake makes the
 * badge inactive and caches its Button. UpdateNumber ignores a count it has already seen, and
 * otherwise calls Hide for zero or Show when the _currentlyDisplayed flag is false.
 * HideNotifierUIObject and ShowNotifierUIObject set the active state directly and leave that flag
 * alone.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Handlers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using IPresenter = Skyless.Assets.Code.Skyless.UI.Interfaces.IPresenter;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class NotifierPresenter : Presenter, INotifierPresenter
    {
        [Inject] private IRuntimeInputHandler _runtimeInputHandler;

        public override string PrefabPath
        {
            get { return $"Prefabs/UI/Views/HUD/Notifier"; }
        }

        public Text StoryletsAvailableText;
        /// <summary>
        /// Starts at 0, so a first UpdateNumber(0) returns at once without reaching Hide.
        /// </summary>
        private int _currentNumber;
        private bool _currentlyDisplayed;

        private Button _button;

        private void Awake()
        {
            // From here the badge stays inactive until something activates it. GetComponent still
            // finds the Button on the inactive object.
            gameObject.SetActive(false);

            _button = gameObject.GetComponent<Button>();
        }

        public void HideNotifierUIObject()
        {
            gameObject.SetActive(false);
        }

        public void ShowNotifierUIObject()
        {
            gameObject.SetActive(true);
        }

        public void UpdateNumber(int count)
        {
            if (_currentNumber == count)
            {
                return;
            }

            _currentNumber = count;
            if (_currentNumber == 0)
                Hide();
            else if (!_currentlyDisplayed)
                Show();
        }

        public void Show()
        {
        }

        public void Hide()
        {
            // Returns unless the flag marks the badge as displayed, so Hide does not deactivate a
            // badge that was only shown through ShowNotifierUIObject.
            if (!_currentlyDisplayed)
            {
                return;
            }

            gameObject.SetActive(false);
            _currentlyDisplayed = false;
        }

        void UpdateText(int storyletsAvailable)
        {
            gameObject.SetActive(true);
            // Picks singular or plural. For example, 3 gives "3 storylets available" and 1 gives
            // "1 storylet available", and 0 or a negative count also takes the singular.
            if (storyletsAvailable > 1)
            {
                StoryletsAvailableText.text = $"{storyletsAvailable} storylets available";

            }
            else
            {
                StoryletsAvailableText.text = $"{storyletsAvailable} storylet available";
            }

        }

        public void SetOnClick(Action action)
        {
            _button.SetOnClick(action);
        }

        public bool Disabled
        {
            get => !_button.interactable;
            // Disabled is the inverse of interactable, so setting it to true makes the button
            // unclickable.
            set => _button.interactable = !value;
        }
    }
}
