/*
 * Scrolling credits container. Init takes an Action named for adding blocks, Container is the
 * RectTransform for entries, and FadeAndDestroy takes a callback for when it ends.
 */
using UnityEngine;
using UniRx;
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine.Assertions;
using Candlelight.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Credits
{
    public interface ICreditsPresenter : Interfaces.IPresenter
    {
        RectTransform Container { get; }       
        void FadeAndDestroy(Action callback);
        /// <summary>
        /// CanAdd and ShouldSpeedup are both read-write, so outside code can change them at any
        /// time.
        /// </summary>
        bool CanAdd { get; set; }
        bool ShouldSpeedup { get; set; }
        void Init(Action addBlock);
    }    
}
