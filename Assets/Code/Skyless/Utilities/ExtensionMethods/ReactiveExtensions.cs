/*
 * Subscribes actions to a boolean ReactiveProperty so that they run only on later updates equal to
 * a chosen value. BindTriggers pairs one action for true with one for false, each as its own
 * subscription.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods
{
    // Runs actions when a game-state flag changes to a value (the value it holds when bound is not a change).
    public static class ReactiveExtensions
    {
        public static IDisposable BindSingleTrigger(this ReactiveProperty<bool> property, Action action, bool triggerValue = true)
        {
            var bound = false;
            var subscription = property.Subscribe(x =>
            {
                if (bound && x == triggerValue) action();
            });
            // Set only after Subscribe returns, so the current value that ReactiveProperty pushes
            // during Subscribe fails the check above and runs nothing.
            bound = true;
            return subscription;
        }

        public static void BindTriggers(this ReactiveProperty<bool> property, Action onTrue, Action onFalse)
        {
            BindTriggersReturnDisposables(property, onTrue, onFalse);
        }

        public static List<IDisposable> BindTriggersReturnDisposables(ReactiveProperty<bool> property, Action onTrue, Action onFalse)
        {
            return new List<IDisposable>
            {
                property.BindSingleTrigger(onTrue, true),
                property.BindSingleTrigger(onFalse, false)
            };
        }
    }
}
