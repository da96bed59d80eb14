/*
 * Holds the UI's layer roots and header controls, exposes them through IUIDirector, and keeps one
 * panel presenter per PanelOrder slot. Storing or clearing a panel destroys the presenter it
 * displaces and reports main and side panel occupancy to the game state. PanelsEmpty and
 * ReturnSecondaryBackAction read the same slot dictionary. Fades run as coroutines on unscaled
 * time, driving an overlay canvas group whose alpha also decides whether it blocks clicks, and
 * they flag the game state as fading while they run. Font scaling remembers each text's first-seen
 * size, so repeated scales don't compound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Audio.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI
{
    public class UIDirector : MonoBehaviour, IUIDirector
    {
        public RectTransform World;
        public RectTransform HUD;
        public RectTransform PortIndex;
        public RectTransform Notifications;
        public RectTransform Footer;
        public RectTransform Toolbar;
        public RectTransform Creation;
        public RectTransform TitleScreen;
        public RectTransform Interaction;
        public RectTransform Chart;
        public RectTransform Modal;
        public RectTransform Tooltip;
        public RectTransform TutorialPopup;
        public RectTransform MainPanel;
        public RectTransform SidePanel;
        public RectTransform AreaInterfaceContainer;

        public Button HeaderLeftArrow;
        public Button HeaderRightArrow;
        public Button HeaderExitButton;
        public TextMeshProUGUI HeaderTitleTextMesh;
        public GameObject GamepadArrowIcons;
        public Animator TipsAnimator;
        public ArtPanelPresenter ArtPanel;
        public CanvasGroup SidePanelCanvasGrp;
        /// <summary>
        /// Overlay whose alpha the fades drive; it blocks raycasts whenever its alpha is above
        /// zero.
        /// </summary>
        public CanvasGroup Fader;

        [Inject] private ISFXService _sfxService;
        [Inject] private IGameState _gameState;

        /// <summary>
        /// One presenter per slot; storing a different presenter in an occupied slot destroys the
        /// old one.
        /// </summary>
        private readonly Dictionary<PanelOrder, IPanelPresenter> _panels = new Dictionary<PanelOrder, IPanelPresenter>();
        private readonly Dictionary<TMP_Text, float> _baseFontSizes = new Dictionary<TMP_Text, float>();

        /// <summary>
        /// Assigned from outside; ToggleInteractionOnAllPanels skips it while it is null.
        /// </summary>
        public CanvasGroup MainPanelCanvasGrp { get; set; }

        public Transform Trans
        {
            get { return transform; }
        }

        /// <summary>
        /// The explicit interface members return the inspector-assigned fields, so IUIDirector
        /// exposes the roots through getters only.
        /// </summary>
        RectTransform IUIDirector.World { get { return World; } }
        RectTransform IUIDirector.HUD { get { return HUD; } }
        RectTransform IUIDirector.PortIndex { get { return PortIndex; } }
        RectTransform IUIDirector.Notifications { get { return Notifications; } }
        RectTransform IUIDirector.Footer { get { return Footer; } }
        RectTransform IUIDirector.Toolbar { get { return Toolbar; } }
        RectTransform IUIDirector.Creation { get { return Creation; } }
        RectTransform IUIDirector.TitleScreen { get { return TitleScreen; } }
        RectTransform IUIDirector.Interaction { get { return Interaction; } }
        RectTransform IUIDirector.Chart { get { return Chart; } }
        RectTransform IUIDirector.Modal { get { return Modal; } }
        RectTransform IUIDirector.Tooltip { get { return Tooltip; } }
        RectTransform IUIDirector.TutorialPopup { get { return TutorialPopup; } }
        RectTransform IUIDirector.MainPanel { get { return MainPanel; } }
        RectTransform IUIDirector.SidePanel { get { return SidePanel; } }
        RectTransform IUIDirector.AreaInterfaceContainer { get { return AreaInterfaceContainer; } }
        Button IUIDirector.HeaderExitButton { get { return HeaderExitButton; } }
        TextMeshProUGUI IUIDirector.HeaderTitleTextMesh { get { return HeaderTitleTextMesh; } }

        public Button GetHeaderArrowKey(bool right)
        {
            // Passing true selects the right arrow.
            return right ? HeaderRightArrow : HeaderLeftArrow;
        }

        public void ClearPassedPanel(PanelOrder panel)
        {
            IPanelPresenter presenter;
            // Clearing an empty slot still reports it closed, so the game state's flag ends false
            // either way.
            if (_panels.TryGetValue(panel, out presenter))
            {
                // The entry is removed before Destroy, so the dictionary never holds a presenter
                // after it has been destroyed.
                _panels.Remove(panel);
                presenter.Destroy();
            }
            PanelOpened(panel, false);
        }

        public void StorePanel(IPanelPresenter presenter, PanelOrder order)
        {
            IPanelPresenter previous;
            // Storing the same presenter again does not destroy it; only a different previous
            // occupant is destroyed.
            if (_panels.TryGetValue(order, out previous) && previous != presenter)
            {
                previous.Destroy();
            }
            // The presenter is told its slot before it is recorded and reported open.
            presenter.CurrentLocation = order;
            _panels[order] = presenter;
            PanelOpened(order, true);
        }

        // The game state's record of whether the main and side panels hold a panel.
        private void PanelOpened(PanelOrder order, bool open)
        {
            // Other slots leave the game state untouched.
            if (order == PanelOrder.MainPanel) MainPanelOpened(open);
            if (order == PanelOrder.SidePanel) SidePanelOpened(open);
        }

        public void ToggleInteractionOnAllPanels(bool disable)
        {
            // Passing true turns interaction off on both groups, and a group that is null is
            // skipped.
            if (MainPanelCanvasGrp != null)
            {
                MainPanelCanvasGrp.interactable = !disable;
            }
            if (SidePanelCanvasGrp != null)
            {
                SidePanelCanvasGrp.interactable = !disable;
            }
        }

        public bool PanelsEmpty()
        {
            // True only when neither the main nor the side slot holds a presenter; other slots are
            // ignored.
            return !_panels.ContainsKey(PanelOrder.MainPanel) && !_panels.ContainsKey(PanelOrder.SidePanel);
        }

        public void SetBackground(Sprite background)
        {
            if (ArtPanel != null)
            {
                ArtPanel.SetBackground(background);
            }
        }

        public void SetImages(Sprite background, Sprite foreground)
        {
            if (ArtPanel != null)
            {
                ArtPanel.SetImages(background, foreground);
            }
        }

        public void AspectRatioUpdate()
        {
            if (MainPanel != null)
            {
                // Recalculates these layouts immediately rather than at the next layout pass.
                LayoutRebuilder.ForceRebuildLayoutImmediate(MainPanel);
            }
            if (SidePanel != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(SidePanel);
            }
        }

        public void MainPanelOpened(bool open)
        {
            _gameState.MainPanelOpen = open;
        }

        public void SidePanelOpened(bool open)
        {
            _gameState.SidePanelOpen = open;
        }

        public void SetFontScale(float value)
        {
            // Inactive texts are included, so hidden panels are scaled too.
            foreach (var text in GetComponentsInChildren<TMP_Text>(true))
            {
                float baseSize;
                // The first time a text is seen, its current size becomes its base; a 20pt text
                // scaled by 1.5 becomes 30, and a later scale of 0.5 gives 10, not 15.
                if (!_baseFontSizes.TryGetValue(text, out baseSize))
                {
                    baseSize = text.fontSize;
                    _baseFontSizes[text] = baseSize;
                }
                text.fontSize = baseSize * value;
            }
        }

        public void Crossfade(float duration, Action midpointCallback)
        {
            // Half the duration fades out, the callback runs at full cover, and the other half
            // fades back in; 2 seconds gives 1 out and 1 in.
            StartCoroutine(Fade(duration / 2f, midpointCallback, duration / 2f));
        }

        public void FadeToBlack(float duration, Action midpointCallback)
        {
            // The in-phase is zero, so the screen stays covered after the callback.
            StartCoroutine(Fade(duration, midpointCallback, 0f));
        }

        public void FadeDown(float duration, Action midpointCallback)
        {
            // Starts fully covered; the zero out-phase runs the callback at once, then the overlay
            // fades in over the whole duration.
            SetFaderAlpha(1f);
            StartCoroutine(Fade(0f, midpointCallback, duration));
        }

        public void ToggleArrowIcons(bool gamepadConnected)
        {
            if (GamepadArrowIcons != null)
            {
                GamepadArrowIcons.SetActive(gamepadConnected);
            }
        }

        public void UpateTips(string trigger)
        {
            if (TipsAnimator != null)
            {
                TipsAnimator.SetTrigger(trigger);
            }
        }

        public Action ReturnSecondaryBackAction(Action defaultMethod)
        {
            IPanelPresenter side;
            if (_panels.TryGetValue(PanelOrder.SidePanel, out side))
            {
                // An open side panel takes the back action first, and without its own hide action
                // the back action clears the side slot.
                return side.ReturnHideAction() ?? (() => ClearPassedPanel(PanelOrder.SidePanel));
            }
            IPanelPresenter main;
            // The main panel supplies the action only when it has a secondary view and a hide
            // action; otherwise the caller's default is returned.
            if (_panels.TryGetValue(PanelOrder.MainPanel, out main) && main.HasSecondary && main.ReturnHideAction() != null)
            {
                return main.ReturnHideAction();
            }
            return defaultMethod;
        }

        public GogGalaxyManager ReturnGalaxyManager()
        {
            // GetComponent returns null when this object has no such component.
            return GetComponent<GogGalaxyManager>();
        }

        public void PlaySelectSound()
        {
            // Plays nothing while the service or its effects list is missing.
            if (_sfxService != null && _sfxService.SFXList != null)
            {
                _sfxService.Play(_sfxService.SFXList.ButtonClick);
            }
        }

        // While the screen fades the game knows it (the region's and the tutorial's bounds wait for it).
        private IEnumerator Fade(float outDuration, Action midpointCallback, float inDuration)
        {
            _gameState.Fading = true;
            var elapsed = 0f;
            // An out duration of zero or less skips this loop and goes straight to full cover.
            while (elapsed < outDuration)
            {
                // Unscaled time keeps fades running even while Time.timeScale is zero.
                elapsed += Time.unscaledDeltaTime;
                SetFaderAlpha(Mathf.Clamp01(elapsed / outDuration));
                yield return null;
            }
            // Ensures full cover even when the out phase was skipped.
            SetFaderAlpha(1f);
            if (midpointCallback != null)
            {
                // The callback runs with the screen fully covered, before any fade-in starts.
                midpointCallback();
            }
            elapsed = 0f;
            while (elapsed < inDuration)
            {
                elapsed += Time.unscaledDeltaTime;
                SetFaderAlpha(1f - Mathf.Clamp01(elapsed / inDuration));
                yield return null;
            }
            // With no in-phase the overlay stays opaque, as FadeToBlack needs; otherwise it ends
            // fully clear.
            SetFaderAlpha(inDuration > 0f ? 0f : 1f);
            _gameState.Fading = false;
        }

        private void SetFaderAlpha(float alpha)
        {
            if (Fader != null)
            {
                Fader.alpha = alpha;
                // Clicks pass through only when alpha is exactly zero.
                Fader.blocksRaycasts = alpha > 0f;
            }
        }
    }
}
