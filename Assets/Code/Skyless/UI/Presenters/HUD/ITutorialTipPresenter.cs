/*
 * A single tutorial tip with TextMeshPro header and body fields, Init, and a CallDispose that
 * returns an Action.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
  
  public interface ITutorialTipPresenter : IPresenter
  {
    void Init();
    TextMeshProUGUI Header { get; set; }
    TextMeshProUGUI Body { get; set; }
    Action CallDispose();
  }
}
