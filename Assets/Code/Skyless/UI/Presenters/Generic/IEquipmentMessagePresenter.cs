/*
 * Equipment message popup. Like IAlertMessagePresenter, it has title and body, a button container
 * and Close, plus an EquipmentContainer RectTransform.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Candlelight.UI;
using UnityEngine.Assertions;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IEquipmentMessagePresenter : Interfaces.IPresenter
    {
        RectTransform EquipmentContainer();
        RectTransform ButtonContainer();
        void Init(string title, string content);
        void Close();
    }
}
