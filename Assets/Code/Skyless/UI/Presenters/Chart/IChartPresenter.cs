/*
 * Chart map presenter. Show takes a callback of an int and a bool, Hide closes it, and
 * StoreController hands in the IChartController. SetPlayerPosition places the character from a
 * Vector2 and an angle. ChangeRegion, SetRegion and FadeBetweenRegions switch regions. It also
 * exposes zoom and close buttons, gamepad hint objects and Vectrosity line and circle factories.
 */
using Skyless.Assets.Code.Skyless.UI.Constants;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using System;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using DG.Tweening;
using Vectrosity;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Chart
{
    public interface IChartPresenter : Interfaces.IPresenter
    {
        void SetPlayerPosition(Vector2 pos, float angle);
        Transform GetSceneRoot();
        Transform Character { get; }
        /// <summary>
        /// The callback's int and bool pair has the same shape as SetRegion's index and cameraTween
        /// parameters.
        /// </summary>
        void Show(Action<int, bool> regionChangeCallback);
        void Hide(); 
        void StoreController(IChartController controller);
        void Expanded();
        void ChangeRegion(bool left);
        void SetRegion(int index, bool cameraTween);
        void FadeBetweenRegions(bool left);
        VectorLine CreateLine(Vector3 start, Vector3 end);
        /// <summary>
        /// isOuter picks between two circle kinds. No radius or centre is passed, so both come from
        /// the implementation.
        /// </summary>
        VectorLine CreateCircle(bool isOuter);
        ChartCamera ChartCameraScript { get; }
        Button ZoomOutButton { get; }
        Button ZoomInButton { get; }
        Button CloseButton { get; }
        /// <summary>
        /// Settable GameObjects for the gamepad zoom and back hints, matching the three zoom and
        /// close Buttons above.
        /// </summary>
        GameObject GamepadZoomout { get; set; }
        GameObject GamepadZoomin { get; set; }
        GameObject GamepadBack { get; set; }
        GridLayoutGroup ZoomGrid { get; set; }
    }
}
