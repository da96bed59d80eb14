/*
 * Subscribes to the player input's key-down stream for one quantity control at a time, keeping
 * only the two options in use and, when a target is given, only presses made while that target is
 * selected. Init must run before any presses take effect. Calling it again replaces the earlier
 * subscription, and destroying the component ends it.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.Game.BehaviourScripts
{
    // Turns controller/keyboard presses into increase/decrease calls: the tab buttons, or left/right navigation
    // while the given selectable (if any) is selected.
    public class ControllerQuantityAdjuster : MonoBehaviour
    {
        private IDisposable _subscription;

        public void Init(Selectable target, Action increase, Action decrease, IPlayerInput playerInput, bool useNavigation)
        {
            // Drops any earlier subscription, so repeated Init calls never leave two handlers
            // firing for one press.
            Dispose();
            // With navigation, both options are the same horizontal axis, and the direction comes
            // from the press's Velocity instead.
            ControlOption up = useNavigation ? ControlOption.UINavigationHorizontal : ControlOption.UITabRight;
            ControlOption down = useNavigation ? ControlOption.UINavigationHorizontal : ControlOption.UITabLeft;

            _subscription = playerInput.WhenKeyDown
                .Where(x => x.Option == up || x.Option == down)
                .Where(x => target == null || (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == target.gameObject))
                .Subscribe(x =>
                {
                    // A Velocity of zero or less counts as decreasing. With tab buttons,
                    // UITabRight increases and UITabLeft decreases.
                    bool increasing = useNavigation ? x.Velocity > 0 : x.Option == up;
                    Action action = increasing ? increase : decrease;
                    // A null callback is skipped, so a control can take only one direction.
                    if (action != null)
                    {
                        action();
                    }
                });
        }

        private void OnDestroy()
        {
            // Ends the subscription when the object is destroyed, so no callbacks reach a control
            // that no longer exists.
            Dispose();
        }

        private void Dispose()
        {
            if (_subscription != null)
            {
                _subscription.Dispose();
                _subscription = null;
            }
        }
    }
}
