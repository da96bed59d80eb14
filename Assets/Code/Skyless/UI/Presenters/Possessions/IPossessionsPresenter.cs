/*
 * The possessions panel, an IPanelPresenter with Init, a category container, a switch button and a
 * settable canvas group.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Possessions
{
    public interface IPossessionsPresenter : IPanelPresenter
    {
        void Init();
        RectTransform CategoryContainer { get; }
        Button SwitchButton { get; }
        CanvasGroup CanvasGroup { get; set; }
    }
}
