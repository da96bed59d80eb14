/*
 * The journal view, with a content container and a settable canvas group.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Officers
{
  public interface IJournalPresenter : IPresenter
  {
    RectTransform Container { get; }
    CanvasGroup CanvasGroup { get; set; }
  }
}
