/*
 * The controls screen: Init takes a title and a back Action, and keybindings are set from
 * keyboard, mouse and controller parent objects. Done is exposed both as a button and as a click
 * method.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen
{
    public interface IControlsPresenter : IPresenter
    {
        void Init(string title, Action backFromControls);
        void SetUniqueKeybindings(GameObject keyboardParent, GameObject mouseParent, GameObject controllerParent);

        Button DoneButton { get; }
        void StoreControllers();
        void OnClickDone();
        void BackFromControls();
    }
}
