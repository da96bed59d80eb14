/*
 * The HUD footer exposes read-only buttons for each main panel, plus menu and tutorial buttons. It
 * also has a settable engine-problems Animator and calls to show, hide or set up tooltips.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public interface IFooterPresenter : IPresenter
    {
        Button HoldButton { get; }
        Button PossessionsButton { get; }
        Button ProfileButton { get; }
        Button JournalButton { get; }
        Button ScoutButton { get; }
        Button ChartButton { get; }
        Button OfficersButton { get; }
        Button MenuButton { get; }
        Button TutorialButton { get; }
        Animator EngineProblemsAnimator { get; set; }
        void SetTutorialButtonActive(bool active);
        void HideFooterUIObject();
        void ShowFooterUIObject();
        void SetupTooltips();
    }
}
