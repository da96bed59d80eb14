/*
 * A single credits entry. InitCreditEntry takes title and names text, an onDeathAction callback,
 * an int gutter and the owning ICreditsPresenter.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using System;
using UnityEngine.Assertions;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Credits
{
    public interface ICreditEntryPresenter : Interfaces.IPresenter
    {
        void InitCreditEntry(string title, string names, Action onDeathAction, int gutter, ICreditsPresenter creditsPres);
    }
}
