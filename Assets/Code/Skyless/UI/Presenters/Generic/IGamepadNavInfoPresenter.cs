/*
 * Gamepad hint bar. Init takes eight bools for which hints apply. The HyperText and GameObject
 * properties expose the individual hint parts, and ToggleQuantity shows or hides the Quantity
 * object.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine.Assertions;
using DG.Tweening;
using Candlelight.UI;
using TMPro;
using UnityEngine.UI;
using Rewired;
using Skyless.Assets.Code.Skyless.Utilities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IGamepadNavInfoPresenter : Interfaces.IPresenter
    {
        /// <summary>
        /// All eight flags are positional bools, so a swapped argument still compiles. Keep the
        /// order updown, leftright, alldirections, select, moreinfo, back, jettison, titleScreen.
        /// </summary>
        void Init(bool updown, bool leftright, bool alldirections, bool select, bool moreinfo, bool back, bool jettison, bool titleScreen);
        void AdjustUiPosition();
        void ReadyToAdjust();
        void ToggleQuantity(bool visible);
        HyperText SelectText { get; set; }
        HyperText MoreInfoText { get; set; }
        HyperText BackText { get; set; }
        GameObject SelectObj { get; set; }
        GameObject BackObj { get; set; }
        GameObject InfoObj { get; set; }
        GameObject Quantity { get; set; }
    }
}
