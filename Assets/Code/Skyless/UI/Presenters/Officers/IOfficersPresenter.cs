/*
 * The officers view, initialised with a ChromelessScrollRect and exposing a container and a
 * settable canvas group.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Officers
{
  public interface IOfficersPresenter : IPresenter
  {
    void Init(ChromelessScrollRect rect);
    RectTransform Container { get; }
    CanvasGroup CanvasGroup { get; set; }
  }
}
