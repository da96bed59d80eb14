/*
 * The HUD area panel takes a title and builds index items from an order, text, Action and flags.
 * It can switch between story and shop selections, and it exposes both buttons.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IAreaInterfacePresenter : IPresenter
    {
        bool IsExpanded();
        void SetTitle(string title);
        /// <summary>
        /// Returns the created item so the caller can hold on to it and adjust it later.
        /// </summary>
        IIndexItemPresenter AddItem(int order, string text, Action action, bool hidden, bool stories);
        void SelectionChange(bool stories);
        void SetupButtons(bool shouldPulse, Action hasViewedAreaInterfaceCallback);
        void ListToggle();
        Button ShopButton { get; set; }
        Button StoryButton { get; set; }
    }
}
