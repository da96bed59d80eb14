/*
 * Owns the one shared tooltip presenter, which is created under the UI director's tooltip root
 * during construction. Bind overloads attach a long-hover trigger to a game object. Each
 * subscribes so that a long hover shows the given content and leaving hides it. Most overloads
 * also hide on the object's destruction. Init ties game-state flags to hiding, pause handling and
 * gamepad reactivation. With a gamepad active, ToggleTooltip flips visibility by hand, and every
 * Bind call hides the tooltip object.
 */
using System;
using System.Collections.Generic;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Chart;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Unity.Extensions.RX;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Tooltips
{
    public class Tooltip : ITooltip
    {
        private readonly IUIDirector _uiDirector;
        private readonly TooltipFactory _tooltipFactory;
        private readonly ChartLandmarkFactory _chartLandmarkFactory;
        private readonly IGameState _gameState;
        private ITooltipPresenter _tooltip;

        /// <summary>
        /// Receives every hover, exit and destroy subscription that a Bind overload makes.
        /// </summary>
        private IList<IDisposable> _disposables;

        public Tooltip(IUIDirector uiDirector, TooltipFactory tooltipFactory,IGameState gameState)
        {
            _disposables = new List<IDisposable>();
            _uiDirector = uiDirector;
            _tooltipFactory = tooltipFactory;
            _gameState = gameState;
            // Created here rather than in Init, so _tooltip is set as soon as construction
            // finishes.
            _tooltip = _tooltipFactory.Create(_uiDirector.Tooltip);
        }

        public void Init()
        {
            // Runs before the game-state bindings below are made.
            _tooltip.ShowTooltipUIObject(false);

            _gameState.ReturningToTitleScreen.BindSingleTrigger(HideTooltipObject, true);
            // Pause-menu and storylet-lock changes both route to the same PauseMenuOpened call.
            _gameState.InPauseMenu.BindSingleTrigger(InPauseMenu, true);
            _gameState.CannotChangeStorylet.BindSingleTrigger(InPauseMenu, true);
            // The gamepad flag is bound with false where the others use true, and its handler
            // calls ShowTooltipUIObject(false).
            _gameState.GamepadActive.BindSingleTrigger(ReactivateTooltip, false);
        }
        
        private void ReactivateTooltip()
        {
            if (_tooltip != null)
            {
                _tooltip.ShowTooltipUIObject(false);
            }
        }

        /// <summary>
        /// Maps a visibility flag onto show or hide; true shows the object with a true argument,
        /// and false hides it outright.
        /// </summary>
        private void GamepadDisplayTooltip(bool display)
        {
            if (_tooltip != null)
            {
                if (display)
                {
                    _tooltip.ShowTooltipUIObject(true);
                }
                else
                {
                    _tooltip.HideTooltipUIObject();
                }
            }
        }

        public void ToggleTooltip()
        {
            // This only works with a gamepad active. It inverts the presenter's current state: an
            // active tooltip is hidden, and an inactive one is shown.
            if (_gameState.GamepadActive.Value && _tooltip != null)
            {
                GamepadDisplayTooltip(!_tooltip.IsActive());
            }
        }

        private void HideTooltipObject()
        {
            // While the death screen is up, the return-to-title hide is skipped and the tooltip
            // object stays.
            if (!_gameState.InDeathScreen)
                _tooltip.HideTooltipUIObject();
        }

        private void InPauseMenu()
        {
            _tooltip.PauseMenuOpened();
        }

        private void Show(Sprite image, string title, string body)
        {
            _tooltip.Show(image, title, body);
        }

        private void Show(string title, string body)
        {
            _tooltip.Show(title, body);
        }

        private void Show(string title, string body, Category slot)
        {
            _tooltip.Show(title, body, slot);
        }

        /// <summary>
        /// Passes the delegate itself, so the tooltip's content is read through it rather than
        /// fixed when Bind runs.
        /// </summary>
        private void Show(string title, Func<string> getContent)
        {
            _tooltip.Show(title, getContent);
        }

        private void Hide()
        {
            _tooltip.Hide();
        }

        public void Bind(GameObject gameObject, Sprite image, string title, string body)
        {
            // This overload adds a new trigger even if one exists, and it has no destroy hook.
            var tooltipObservable = gameObject.AddComponent<ObservableLongHoverTrigger>();

            _disposables.Add(tooltipObservable.OnLongHoverEnterAsObservable().Subscribe(
                x =>
                {
                    Show(image, title, body);
                }));

            _disposables.Add(tooltipObservable.OnLongHoverExitAsObservable().Subscribe(
               x =>
               {
                   Hide();
               }));

            // With a gamepad active, binding forces the tooltip hidden, so a newly bound element
            // does not show stale content.
            if (_gameState.GamepadActive.Value)
                GamepadDisplayTooltip(false);
        }

        public void Bind(GameObject gameObject, string title, Func<string> getContent)
        {
            // Like the sprite overload, this overload adds a new trigger every call and has no
            // destroy hook.
            var tooltipObservable = gameObject.AddComponent<ObservableLongHoverTrigger>();

            _disposables.Add(tooltipObservable.OnLongHoverEnterAsObservable().Subscribe(
                x =>
                {
                    Show(title, getContent);
                }));

            _disposables.Add(tooltipObservable.OnLongHoverExitAsObservable().Subscribe(
                x =>
                {
                    Hide();
                }));

            if (_gameState.GamepadActive.Value)
                GamepadDisplayTooltip(false);
        }

        public void Bind(GameObject gameObject, string title, string body)
        {
            // Reuses an existing trigger, so repeated binds on one object share a component. Each
            // call still adds another pair of enter and exit subscriptions to it.
            var observableComponent = gameObject.GetComponent<ObservableLongHoverTrigger>();
            ObservableLongHoverTrigger tooltipObservable = null;
            if (observableComponent != null)
            {
                tooltipObservable = observableComponent;
            }
            else
            {
                tooltipObservable = gameObject.AddComponent<ObservableLongHoverTrigger>();
            }

            _disposables.Add(tooltipObservable.OnLongHoverEnterAsObservable().Subscribe(
                x =>
                {
                    Show(title, body);
                }));

            _disposables.Add(tooltipObservable.OnLongHoverExitAsObservable().Subscribe(
                x =>
                {
                    Hide();
                }));


            // Hides the tooltip when the hovered object's trigger is destroyed, so content for a
            // removed object does not stay visible.
            _disposables.Add(tooltipObservable.OnDestroyAsObservable().Subscribe(x =>
            {
                Hide();
            }));

            if (_gameState.GamepadActive.Value)
                GamepadDisplayTooltip(false);
        }

        public void Bind(GameObject gameObject, string title, string body, Category slot)
        {
            var observableComponent = gameObject.GetComponent<ObservableLongHoverTrigger>();
            ObservableLongHoverTrigger tooltipObservable = null;
            if (observableComponent != null)
            {
                tooltipObservable = observableComponent;
            }
            else
            {
                tooltipObservable = gameObject.AddComponent<ObservableLongHoverTrigger>();
            }

            _disposables.Add(tooltipObservable.OnLongHoverEnterAsObservable().Subscribe(
                x =>
                {
                    // The category slot is passed through to the presenter along with the text.
                    Show(title, body, slot);
                }));

            _disposables.Add(tooltipObservable.OnLongHoverExitAsObservable().Subscribe(
                x =>
                {
                    Hide();
                }));

            _disposables.Add(tooltipObservable.OnDestroyAsObservable().Subscribe(x =>
            {
                Hide();
            }));

            if (_gameState.GamepadActive.Value)
                GamepadDisplayTooltip(false);
        }

        /// <summary>
        /// Binds exactly as Bind(gameObject, title, body) does, then returns the trigger so the
        /// caller can work with the component directly.
        /// </summary>
        public ObservableLongHoverTrigger BindReturnObservable(GameObject gameObject, string title, string body)
        {
            var observableComponent = gameObject.GetComponent<ObservableLongHoverTrigger>();
            ObservableLongHoverTrigger tooltipObservable = null;
            if (observableComponent != null)
            {
                tooltipObservable = observableComponent;
            }
            else
            {
                tooltipObservable = gameObject.AddComponent<ObservableLongHoverTrigger>();
            }

            _disposables.Add(tooltipObservable.OnLongHoverEnterAsObservable().Subscribe(
                x =>
                {
                    Show(title, body);
                }));

            _disposables.Add(tooltipObservable.OnLongHoverExitAsObservable().Subscribe(
                x =>
                {
                    Hide();
                }));

            _disposables.Add(tooltipObservable.OnDestroyAsObservable().Subscribe(x =>
            {
                Hide();
            }));

            if (_gameState.GamepadActive.Value)
                GamepadDisplayTooltip(false);

            return tooltipObservable;
        }

        public void Bind(GameObject gameObject, string title, string body, float extendedDelay)
        {
            var observableComponent = gameObject.GetComponent<ObservableLongHoverTrigger>();
            ObservableLongHoverTrigger tooltipObservable = null;
            if (observableComponent != null)
            {
                // Overwrites the delay on a reused trigger, which also changes timing for any
                // earlier bindings on the same object.
                observableComponent.IntervalSecond = extendedDelay;
                tooltipObservable = observableComponent;
            }
            else
            {
                var hover = gameObject.AddComponent<ObservableLongHoverTrigger>();
                hover.IntervalSecond = extendedDelay;
                tooltipObservable = hover;
            }

            _disposables.Add(tooltipObservable.OnLongHoverEnterAsObservable().Subscribe(
                x =>
                {
                    Show(title, body);
                }));

            _disposables.Add(tooltipObservable.OnLongHoverExitAsObservable().Subscribe(
                x =>
                {
                    Hide();
                }));

            if (_gameState.GamepadActive.Value)
                GamepadDisplayTooltip(false);

            // Unlike the other overloads, this one registers the destroy hook after the gamepad
            // check; the order does not change behaviour.
            _disposables.Add(tooltipObservable.OnDestroyAsObservable().Subscribe(x =>
            {
                Hide();
            }));
        }

        public void Bind(GameObject gameObject, string title)
        {
            // A title-only tooltip goes through the string overload with an empty body, so it gets
            // that overload's trigger reuse and destroy hook.
            Bind(gameObject, title, string.Empty);
        }
    }
}
