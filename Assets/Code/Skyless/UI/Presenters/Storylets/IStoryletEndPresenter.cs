/*
 * The storylet end view. Initialize takes the event presentation and result messages. The caller
 * can then fade it in, log it, override the description text, adjust margins for a bazaar, read
 * its height, and reach its layout components.
 */
using System.Collections.Generic;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
  public interface IStoryletEndPresenter : IPresenter
  {
    void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages);
    float ReturnHeight();
    void HardSetDescription(string satisfactionMessage);
    void FadeIn();
    void LogEnd();
    void SetDescriptionMarginForBazaar();
    CanvasGroup CanvasGroup { get; }
    RectTransform DescriptionRect { get; set; }
    LayoutElement LayoutElement { get; set; }
    VerticalLayoutGroup LayoutGroup { get; set; }
  }
}
