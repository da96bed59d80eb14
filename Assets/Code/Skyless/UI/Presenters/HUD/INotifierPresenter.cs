/*
 * A HUD notifier that shows a number, can be shown, hidden or disabled, and runs a caller-supplied
 * Action when clicked.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface INotifierPresenter : IPresenter
    {
        void UpdateNumber(int number);
        void Hide();
        void Show();
        void SetOnClick(Action action);
        bool Disabled { get; set; }
        void HideNotifierUIObject();
    }
}
