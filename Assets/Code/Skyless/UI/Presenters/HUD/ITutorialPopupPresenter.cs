/*
 * The tutorial popup has an Init call and settable references to the footer, tips container,
 * scroll rect, and the gamepad focused and unfocused roots. CallDispose returns an Action rather
 * than void.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
  public interface ITutorialPopupPresenter : IPresenter
  {
    void Init();
    RectTransform Footer { get; set; }
    RectTransform TipsContainer { get; set; }
    ChromelessScrollRect ScrollRect { get; set; }
    GameObject GPFocusedRoot { get; set; }
    GameObject GPUnfocusedRoot { get; set; }
    Action CallDispose();
  }
}
