/*
 * Binds tooltips to GameObjects through overloads for a title alone, title and body, a content
 * Func, an image, a Category slot or an extended delay, and one overload that returns the hover
 * trigger.
 */
using System;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Unity.Extensions.RX;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ITooltip
    {
        void Init();
        void Bind(GameObject gameObject, string title);
        /// <summary>
        /// A Func is passed instead of a string, so the content is produced when the implementation
        /// invokes it rather than at bind time.
        /// </summary>
        void Bind(GameObject gameObject, string title, Func<string> getContent);
        void Bind(GameObject gameObject, string title, string body);
        void Bind(GameObject gameObject, string title, string body, Category slot);
        void Bind(GameObject gameObject, Sprite image, string title, string body);
        void Bind(GameObject gameObject, string title, string body, float extendedDelay);
        /// <summary>
        /// Hands back the ObservableLongHoverTrigger so the caller can observe hovers itself.
        /// </summary>
        ObservableLongHoverTrigger BindReturnObservable(GameObject gameObject, string title, string body);
        void ToggleTooltip();
    }
}
