/*
 * Declares the UI root: named RectTransform layers for each screen region, header arrows, exit
 * button and title, panel bookkeeping keyed by PanelOrder, background and foreground sprites,
 * fades with midpoint callbacks, font scale, tips and a select sound. Presenters are stored
 * against a PanelOrder slot through StorePanel and cleared per slot through ClearPassedPanel, and
 * PanelsEmpty reports on those slots.
 */
using JetBrains.Annotations;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using TMPro;
using UniRx;
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression;
using Skyless.Assets.Code.Skyless.UI.Providers;

namespace Skyless.Assets.Code.Skyless.UI
{
    /// <summary>
    /// Slots used by StorePanel, ClearPassedPanel and IPanelPresenter.CurrentLocation; MainPanel is
    /// 0, SidePanel 1 and AmbiencePanel 2.
    /// </summary>
    public enum PanelOrder
    {
        MainPanel,
        SidePanel,
        AmbiencePanel
    }

    public interface IUIDirector
    {
        Transform Trans { get; }
        RectTransform World { get; }
        RectTransform HUD { get; }
        RectTransform PortIndex { get; }
        RectTransform Notifications { get; }
        RectTransform Footer { get; }
        RectTransform Toolbar { get; }
        RectTransform Creation { get; }
        RectTransform TitleScreen { get; }
        RectTransform Interaction { get; }
        RectTransform Chart { get; }
        RectTransform Modal { get; }
        RectTransform Tooltip { get; }
        RectTransform TutorialPopup { get; }
        RectTransform MainPanel { get; }
        RectTransform SidePanel { get; }
        RectTransform AreaInterfaceContainer { get; }

        /// <summary>
        /// The single bool selects between the right and left header arrows.
        /// </summary>
        Button GetHeaderArrowKey(bool right);
        Button HeaderExitButton { get; }
        TextMeshProUGUI HeaderTitleTextMesh { get; }

        void ClearPassedPanel(PanelOrder panel);
        void StorePanel(IPanelPresenter presenter, PanelOrder order);
        /// <summary>
        /// The flag is named disable, so passing true turns interaction off, which is the reverse
        /// of a usual enabled flag.
        /// </summary>
        void ToggleInteractionOnAllPanels(bool disable);
        bool PanelsEmpty();
        void SetBackground(Sprite background);
        void SetImages(Sprite background, Sprite foreground);
        void AspectRatioUpdate();
        void MainPanelOpened(bool open);
        void SidePanelOpened(bool open);
        void SetFontScale(float value);
        /// <summary>
        /// Crossfade, FadeToBlack and FadeDown share one shape: a duration and an Action meant for
        /// the transition's midpoint.
        /// </summary>
        void Crossfade(float duration, Action midpointCallback);
        void FadeToBlack(float duration, Action midpointCallback);
        void FadeDown(float duration, Action midpointCallback);
        void ToggleArrowIcons(bool gamepadConnected);
        void UpateTips(string trigger);
        /// <summary>
        /// Takes the default back Action and returns the Action the caller should use.
        /// </summary>
        Action ReturnSecondaryBackAction(Action defaultMethod);
        GogGalaxyManager ReturnGalaxyManager();
        void PlaySelectSound();

        /// <summary>
        /// The one settable member of this interface, so callers can replace the main panel's
        /// CanvasGroup.
        /// </summary>
        CanvasGroup MainPanelCanvasGrp { get; set; }
    }
}
