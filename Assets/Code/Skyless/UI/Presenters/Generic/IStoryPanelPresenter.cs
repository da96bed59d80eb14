/*
 * Story panel: an IScrollPanelPresenter with a parameterless Init, SetTitle, ShowTips, and
 * settable CanvasGroup and OldContainer references.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Priderel.Presentation.PresentationData;
using UnityEngine.Assertions;
using Candlelight.UI;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.Utilities;
using DG.Tweening;
using UniRx;
using TMPro;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using UnityEngine.EventSystems;
using Candlelight;
using UnityEngine.UI;
using UnityEngine.Extensions;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Inherits a Title property and also adds SetTitle, so a title can be set through either
    /// member.
    /// </summary>
    public interface IStoryPanelPresenter : IScrollPanelPresenter
    {
        void Init();
        void SetTitle(string title);
        CanvasGroup CanvasGroup { get; set; }
        void ShowTips(bool displayTips);
        RectTransform OldContainer { get; set; }
    }
}
