/*
 * HUD footer presenter that exposes its navigation buttons through IFooterPresenter and handles
 * their tooltips and visibility. No click handlers are attached in this class. SetupTooltips reads
 * the readable name of each button's bound control from the injected player input. Tutorial and
 * Options get fixed text.
 */
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class FooterPresenter : Presenter, IFooterPresenter
    {
        [Inject] private IPlayerInput _playerInput;

        public Slider XPBar;
        public Button HoldButton;
        public Button PossessionsButton;
        public Button ProfileButton;
        public Button JournalButton;
        public Button ScoutButton;
        public Button ChartButton;
        public Button OfficersButton;
        public Button MenuButton;
        public Button TutorialButton;
        public Image TutorialBackground;
        public Animator EngineProblemsAnimator;
        public AudioClip ClickSFX;

        /// <summary>
        /// Explicit interface members return the serialized buttons read-only; only
        /// EngineProblemsAnimator can be replaced through the interface.
        /// </summary>
        Button IFooterPresenter.TutorialButton { get { return TutorialButton; } }
        Button IFooterPresenter.HoldButton { get { return HoldButton; } }
        Button IFooterPresenter.PossessionsButton { get { return PossessionsButton; } }
        Button IFooterPresenter.ProfileButton { get { return ProfileButton; } }
        Button IFooterPresenter.JournalButton { get { return JournalButton; } }
        Button IFooterPresenter.ScoutButton { get { return ScoutButton; } }
        Button IFooterPresenter.ChartButton { get { return ChartButton; } }
        Button IFooterPresenter.OfficersButton { get { return OfficersButton; } }
        Button IFooterPresenter.MenuButton { get { return MenuButton; } }
        Animator IFooterPresenter.EngineProblemsAnimator { get { return EngineProblemsAnimator; } set { EngineProblemsAnimator = value; } }

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/Footer"; } }

        /// <summary>
        /// The background and button are toggled together so neither shows without the other.
        /// </summary>
        public void SetTutorialButtonActive(bool active)
        {
            TutorialBackground.gameObject.SetActive(active);
            TutorialButton.gameObject.SetActive(active);
        }

        /// <summary>
        /// Hides the whole footer with all its children; ShowFooterUIObject undoes this.
        /// </summary>
        public void HideFooterUIObject()
        {
            gameObject.SetActive(false);
        }

        public void ShowFooterUIObject()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Key names are read when this runs, so labels such as "Hold [" + key name + "]" reflect
        /// the bindings at that moment; ScoutButton gets no tooltip here.
        /// </summary>
        public void SetupTooltips()
        {
            Tooltip.Bind(HoldButton.gameObject, "Hold [" + _playerInput.ReturnReadableKeyname(ControlOption.HoldToggle) + "]");
            Tooltip.Bind(PossessionsButton.gameObject, "Possessions [" + _playerInput.ReturnReadableKeyname(ControlOption.PossessionsToggle) + "]");
            Tooltip.Bind(ProfileButton.gameObject, "Profile [" + _playerInput.ReturnReadableKeyname(ControlOption.ProfileToggle) + "]");
            Tooltip.Bind(JournalButton.gameObject, "Journal [" + _playerInput.ReturnReadableKeyname(ControlOption.JournalToggle) + "]");
            Tooltip.Bind(ChartButton.gameObject, "Chart [" + _playerInput.ReturnReadableKeyname(ControlOption.Chart) + "]");
            Tooltip.Bind(OfficersButton.gameObject, "Officers [" + _playerInput.ReturnReadableKeyname(ControlOption.OfficersToggle) + "]");
            Tooltip.Bind(TutorialButton.gameObject, "Tutorial");
            Tooltip.Bind(MenuButton.gameObject, "Options");
        }
    }
}
