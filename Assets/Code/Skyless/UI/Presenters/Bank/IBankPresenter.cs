/*
 * Bank panel presenter: initialised with a name and description, occupied hold shown as current
 * against max, a tips toggle, the bank and hold GridWithRows containers, a close button, and a
 * settable gamepad navigation object and canvas group.
 */
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bank
{
    public interface IBankPresenter : IPanelPresenter
    {
        void Initialise(string name, string description);
        void SetOccupiedHold(int current, int max);
        void ShowTips(bool showTips);
        GridWithRows GetBankContainer();
        GridWithRows GetHoldContainer();

        Button CloseButton { get; }

        GameObject GamepadNavButtons { get; set; }

        CanvasGroup BankCanvasGroup { get; set; }
    }
}
