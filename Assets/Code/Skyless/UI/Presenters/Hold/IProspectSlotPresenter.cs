/*
 * A prospect slot initialised with a Prospect, a demand value and a callback that receives the
 * Prospect to remove.
 */
using System;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IProspectSlotPresenter : IPresenter
    {
        RectTransform ProspectContainer { get; }
        Button Button { get; set; }
        void Init(Prospect prospect, Action<Prospect> removeProspect, int demand);
    }
}
