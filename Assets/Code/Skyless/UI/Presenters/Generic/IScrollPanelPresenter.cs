/*
 * Base for scrolling panels, extended by the right-hand and story panels. It carries Title and
 * Description text, content and button containers, and ClearContents. It also has an alpha setter,
 * a close-click stream, a flag to disable closing, and settable scroll-rect and footer references.
 */
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Unity.Extensions.UI;

using UniRx;
using UnityEngine;
using System;
using UnityEngine.Assertions;
using Priderel.Core;
using Candlelight.UI;
using TMPro;
using DG.Tweening;
using UnityEngine.EventSystems;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Derives from Interfaces.IPanelPresenter. With no using for that namespace, the name resolves
    /// through the enclosing Skyless.Assets.Code.Skyless.UI namespace.
    /// </summary>
    public interface IScrollPanelPresenter : Interfaces.IPanelPresenter
    {
     
        string Title { set;  get; }
        string Description { set; get; }
        RectTransform GetContent();
        RectTransform GetButtonContainer();
        void SetHasSecondary(bool hasSecondary);   
        void ClearContents();
        void SetAlpha(float a);
        /// <summary>
        /// A Unit stream, so subscribers only learn that close was clicked.
        /// </summary>
        System.IObservable<Unit> OnCloseClick { get; }
        void CloseDisabled(bool disabled);
        ChromelessScrollRect ScrollRect { get; set; }
        RectTransform FooterButtonContainer { get; set; }
    }
}
