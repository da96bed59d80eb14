/*
 * The HUD heat gauge has settable Heat and MaxHeat values, Init, show and hide calls, and separate
 * Overheated and Cooled transitions.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IHeatPresenter : IPresenter
    {
        int Heat { get; set; }
        int MaxHeat { get; set; }
        
        void Init();
        void HideHeatUiObject();
        void ShowHeatUiObject();
        void Overheated();
        void Cooled();
        Animator BarSize { get; set; }
    }
}
