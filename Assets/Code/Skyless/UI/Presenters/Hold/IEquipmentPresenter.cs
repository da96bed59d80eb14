/*
 * A hold equipment entry initialised from an IEquipment, its possession presentation and an
 * ineligibility flag. Its button's click Action and tooltip suffix are set separately through
 * SetButton.
 */
using System;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IEquipmentPresenter : IPresenter
    {
        IEquipment Equipment { get; }
        Button Button { get; set; }
        void SetButton(Action onClick, string tooltipSuffix);
        void Init(IEquipment equipment, PossessionPresentation quality, bool ineligibleEquipment);
        Image GetIcon();
    }
}
