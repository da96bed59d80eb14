/*
 * Shows ship heat as a filled image with animator states and looping audio. Setting Heat or
 * MaxHeat recomputes the fill and the warning sound at once. Overheated and Cooled drive the pulse
 * animation and the alarm loop. The FullRed animator integer steps down from 2 to 1 to 0 as
 * updates arrive with heat below 100, and Init empties the bar and binds a tooltip that reads the
 * current Heat.
 */
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class HeatPresenter : Presenter, IHeatPresenter
    {
        [Inject] private IConfiguration _config;

        public UnityEngine.UI.Image Bar;
        public GameObject TooltipObj;
        public GameObject OverheatedIndicator;
        public Animator BarSizeAnimator;
        public Animator BarAnimator;
        public Animator IndicatorAnimator;
        public Animator FullRedAnimator;
        public AudioLooper AlarmLoop;
        public AudioLooper WarningSFX;

        /// <summary>
        /// Makes repeated Overheated or Cooled calls switch the alarm audio only once per change of
        /// state.
        /// </summary>
        private bool AlarmStarted;

        private int _heat;
        private int _maxHeat;

        public Animator BarSize { get { return BarSizeAnimator; } set { BarSizeAnimator = value; } }

        /// <summary>
        /// Each assignment refreshes the display immediately.
        /// </summary>
        public int Heat
        {
            get { return _heat; }
            set
            {
                _heat = value;
                UpdateHeat();
            }
        }

        public int MaxHeat
        {
            get { return _maxHeat; }
            set
            {
                _maxHeat = value;
                UpdateHeat();
            }
        }

        public void Init()
        {
            Bar.fillAmount = 0f;
            Tooltip.Bind(TooltipObj, "Heat", HeatTooltip);
        }

        private void UpdateHeat()
        {
            // Fill is heat over max, for example 45 of 150 gives 0.3; the float casts avoid
            // integer division, which would give 0.
            Bar.fillAmount = (float)Heat / (float)_maxHeat;

            // The warning sound plays only while heat is strictly above the configured
            // NearOverheat.
            var wantsEnabled = Heat > _config.NearOverheat;

            // These checks run in order, so one update below 100 moves FullRed from 1 to 0 but
            // from 2 only to 1; a second update is needed to clear it.
            if (Heat < 100 && FullRedAnimator.GetInteger("FullRed") == 1)
            {
                FullRedAnimator.SetInteger("FullRed", 0);
            }

            if (Heat < 100 && FullRedAnimator.GetInteger("FullRed") == 2)
            {
                FullRedAnimator.SetInteger("FullRed", 1);
            }

            WarningSFX.ToggleAudio(wantsEnabled);
        }

        /// <summary>
        /// Sets the pulse and full-red states on every call, but starts the alarm only on the first
        /// call after Cooled.
        /// </summary>
        public void Overheated()
        {
            BarAnimator.SetInteger("Pulse", 1);
            FullRedAnimator.SetInteger("FullRed", 2);
            
            if (!AlarmStarted)
            {
                AlarmStarted = true;
                AlarmLoop.ToggleAudio(true);
            }
        }

        /// <summary>
        /// Does not reset FullRed; UpdateHeat steps it down once heat drops below 100.
        /// </summary>
        public void Cooled()
        {
            BarAnimator.SetInteger("Pulse", 0);

            if (AlarmStarted)
            {
                AlarmStarted = false;
                AlarmLoop.ToggleAudio(false);
            }
        }

        private string HeatTooltip()
        {
            // Tooltip shows raw Heat with a percent sign, for example 45 becomes "45%", whatever
            // MaxHeat is.
            return Heat + "%";
        }

        public void HideHeatUiObject()
        {
            gameObject.SetActive(false);
        }

        public void ShowHeatUiObject()
        {
            gameObject.SetActive(true);
        }

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/HeatBar";} }
    }
}
