/*
 * A labelled toggle field: Init supplies the label, the starting state and a callback that
 * receives each new bool value.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Tutorial
{
  public interface ITutorialToggleField : IPresenter
  {
    void Init(string label, bool initialValue, UnityAction<bool> changeCallback);
    void SetToggle(bool turnOn);
    Toggle ToggleSelectable { get; set; }
  }
}
