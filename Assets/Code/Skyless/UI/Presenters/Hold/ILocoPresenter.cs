/*
 * A locomotive diagram with a settable blueprint Sprite, which returns a slot's RectTransform by
 * category and slot type.
 */
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface ILocoPresenter : IPresenter
    {
        RectTransform GetSlotRect(Category cat, SlotType type);
        Sprite Blueprint { get; set; }
    }
}
