// Stand-in for UniRx.Triggers.ObservableTriggerExtensions: the component events as observables, by adding the matching trigger component.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    public static class ObservableTriggerExtensions
    {
        public static IObservable<PointerEventData> OnPointerEnterAsObservable(this UIBehaviour component)
        {
            GameObject gameObject = component.gameObject;
            ObservablePointerEnterTrigger trigger = gameObject.GetComponent<ObservablePointerEnterTrigger>();
            if (trigger == null) trigger = gameObject.AddComponent<ObservablePointerEnterTrigger>();
            return trigger.OnPointerEnterAsObservable();
        }
    }
}
