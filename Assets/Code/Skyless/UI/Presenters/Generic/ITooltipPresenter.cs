/*
 * Tooltip with four Show overloads: image with title and body, title and body, title and body with
 * a Category slot, and title with a content function. It also has hide, show and pause hooks and
 * IsActive.
 */
using Priderel.Interfaces.Enums;
using UnityEngine;
using UnityEngine.Assertions;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface ITooltipPresenter
    {
        void Show(Sprite image, string title, string bod);
        void Show(string title, string body);
        void Show(string title, string body, Category slot);
        /// <summary>
        /// Takes a Func&lt;string&gt;, so the body comes from calling the function rather than from
        /// a string fixed at the call site.
        /// </summary>
        void Show(string title, System.Func<string> content);
        void Hide();
        void HideTooltipUIObject();
        void ShowTooltipUIObject(bool forceAnimator);
        void PauseMenuOpened();
        bool IsActive();
    }
}
