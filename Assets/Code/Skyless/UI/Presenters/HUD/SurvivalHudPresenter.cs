/*
 * Drives the survival HUD. Whole-number counts (fuel, supplies, hull, crew, hold) arrive through
 * property setters. Each setter stores its value and refreshes text, bars or animator flags, while
 * fractional percentage calls move the bar widgets. Hull and supplies each have a second "follow"
 * bar that trails the main bar after a delay. Each follow bar runs a DOTween sequence that is
 * killed and rebuilt on every update, so only one sequence drives that bar at a time. Init seeds
 * all values, binds tooltip callbacks that read the current fields, and caches the terror state
 * that Update polls each frame.
 */
using System.Collections.Generic;
using DG.Tweening;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Messages;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Utility_Scripts;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class SurvivalHudPresenter : Presenter, ISurvivalHudPresenter
    {
        [Inject]
        IGameState _gameState;
        [Inject]
        IAchievementService _achievementService;
        
		public PositionOverPercent FuelPercent;
		public TextMeshProUGUI FuelValueText;
		public PositionOverPercent SuppliesPercent;
		public PositionOverPercent SuppliesPercentFollow;
		public TextMeshProUGUI SuppliesValueText;
		public Image TerrorFillBar;
		public PositionOverPercent TerrorHighlight;
		public PositionOverPercent HullPercent;
		public PositionOverPercent HullPercentFollow;
		public TextMeshProUGUI CrewValueText;
		public TextMeshProUGUI HoldValueText;
		public GameObject FuelTooltipObj;
		public GameObject SuppliesTooltipObj;
		public GameObject HullTooltipObj;
		public GameObject TerrorTooltipObj;
		public GameObject TerrorSkullTooltipObj;
		public GameObject CrewTooltipObj;
		public GameObject HoldTooltipObj;
		public TextMeshProUGUI Date;
		public Animator HullChangeAnimator;
		public Animator HaloSuppliesChangeAnimator;
		public Animator SurvivalHudAnimator;
        public HUDEffectGridPresenter EffectsGrid;
        public Animator[] NightmarePipAnimators;

        bool _playerIsDocked;
        int _fuel;
        /// <summary>
        /// Fuel left in the current barrel as a whole percent (0.456 is stored as 46); FuelTooltip
        /// reads it.
        /// </summary>
        public int _fuelPercent;
        int _supplies;
        public int _suppliesPercent;
        /// <summary>
        /// Raw terror level from UpdateTerrorPercentage, shown in TerrorTooltip alongside the fill
        /// bar.
        /// </summary>
        int _terrorPercent;
        int _nightmares;
        int _hull;
        int _maxHull;
        int _occupiedHold;
        int _hold;
        int _crew;
        int _quarters;
        float _playerZPos;
        bool _displayingTerrorWarning = false;
        bool _displayingHullWarning = false;
        /// <summary>
        /// Holds the only live follow-bar sequence for each bar; the old one is killed before a new
        /// one is assigned, so two tweens never write to the same follow bar.
        /// </summary>
        DG.Tweening.Sequence _suppliesTweenSequence;
        DG.Tweening.Sequence _hullTweenSequence;
        /// <summary>
        /// Delay is seconds before the follow bar starts moving. Fall time is seconds for a full
        /// 0-to-1 move and is scaled by the distance covered: with 5 s, a drop from 0.8 to 0.5
        /// takes 1.5 s.
        /// </summary>
        public float HullFollowDelay = 1.0f;
        public float HullFollowFallTime = 5.0f;
        public float SuppliesFollowDelay = 1.0f;
        public float SuppliesFollowFallTime = 5.0f; 
        
        [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;
        [Inject] private ICharacterUpdateHandler _characterUpdateHandler;
        /// <summary>
        /// Last terror state sent to the animator; Update compares against it so a trigger fires
        /// only on a change.
        /// </summary>
        int _playerTerrorState;

        /// <summary>
        /// Docking has no visual of its own here; the setter only refreshes the hold text through
        /// UpdateOther.
        /// </summary>
        public bool PlayerIsDocked
        {
            get { return _playerIsDocked; }
            set
            {
                _playerIsDocked = value;
                UpdateOther();
            }
        }

        TextMeshProUGUI ISurvivalHudPresenter.Date
        {
            get { return Date;}
            set { Date = value;}
        }

        public int Fuel
        {
            get { return _fuel; }
            set
            {
                // The consume sound plays only on a decrease while no full-screen panel is open.
                // The combined flag reads the stored supplies, so fuel 1 with supplies 0 sets both
                // LowFuel and LowFuelandSupplies.
                if(value < _fuel && !_gameState.FullScreenPanelOpen) 
                    SfxService.Play(SfxService.SFXList.UseSupplies);
                _fuel = value;
                FuelValueText.text = value.ToString();
                SurvivalHudAnimator.SetBool("LowFuel", _fuel <= 1 );
				SurvivalHudAnimator.SetBool("LowFuelandSupplies", _fuel <= 1 && !(_supplies > 1));
            }
        }

        public int Supplies
        {
            get { return _supplies; }
            set
            {
                // Unlike Fuel, any decrease plays the sound whatever panel is open; the combined
                // flag is recomputed from both stored counts.
                if(value < _supplies ) 
                    SfxService.Play(SfxService.SFXList.UseSupplies);
                _supplies = value;
                SuppliesValueText.text = value.ToString();
                SurvivalHudAnimator.SetBool("LowSupplies", _supplies <= 1);
				SurvivalHudAnimator.SetBool("LowFuelandSupplies", _fuel <= 1 && !(_supplies > 1));
            }
        }

        public int Nightmares
        {
            get { return _nightmares; }
            set
            {
                _nightmares = value;
                UpdateNightmarePips();
            }
        }

        /// <summary>
        /// Lights pips whose index is below the nightmare count: with 5 pips and 2 nightmares, pips
        /// 0 and 1 are active. A count at or above the array length lights all of them, and zero or
        /// less lights none.
        /// </summary>
        public void UpdateNightmarePips()
        {
            for (var i = 0; i < NightmarePipAnimators.Length; i++)
            {
                NightmarePipAnimators[i].SetBool("Active", i < _nightmares );
            }
        }
        
        /// <summary>
        /// Hull and MaxHull each call UpdateHull, so setting both runs it twice.
        /// </summary>
        public int Hull
        {
            get { return _hull; }
            set
            {
                _hull = value;
                UpdateHull();
            }
        }

        public int MaxHull
        {
            get { return _maxHull; }
            set
            {
                _maxHull = value;
                UpdateHull();
            }
        }

        public int OccupiedHold
        {
            get { return _occupiedHold; }
            set
            {
                _occupiedHold = value;
                UpdateOther();
            }
        }

        public int Hold
        {
            get { return _hold; }
            set
            {
                _hold = value;
                UpdateOther();
            }
        }

        public int Crew
        {
            get { return _crew; }
            set
            {
                _crew = value;
                UpdateCrew();
            }
        }

        public int Quarters
        {
            get { return _quarters; }
            set
            {
                _quarters = value;
                UpdateCrew();
            }
        }

        /// <summary>
        /// Expects a 0–1 fraction; the bar gets it as is and the tooltip gets it rounded to a whole
        /// percent.
        /// </summary>
        public void UpdateFuelPercentage(float percentage)
        {
            FuelPercent.SetValue(percentage);
            _fuelPercent = Mathf.RoundToInt(percentage * 100);
        }

        public void UpdateSuppliesPercentage(float percentage)
        {
            // A multiplier above 1 sets the effect to 2 and one below 1 sets it to 0. At exactly
            // 1, or without an animator, the previous effect state stays.
            if (_characterUpdateHandler.HaloSuppliesMultiplier > 1.0 && HaloSuppliesChangeAnimator != null)
            {
                HaloSuppliesChangeAnimator.SetInteger("HaloSuppliesEffect", 2);
            }
            
            if (_characterUpdateHandler.HaloSuppliesMultiplier < 1.0 && HaloSuppliesChangeAnimator != null)
            {
                HaloSuppliesChangeAnimator.SetInteger("HaloSuppliesEffect", 0);
            }

            SuppliesPercent.SetValue(percentage);
            _suppliesPercent = Mathf.RoundToInt(percentage * 100);
        }

        /// <summary>
        /// Snaps the follow bar to the main bar, then after SuppliesFollowDelay drains it to 0. The
        /// duration is proportional to where it started: at 0.6 with a 5 s fall time it takes 3 s.
        /// </summary>
        public void StartSuppliesFollowDrop()
        {
            SuppliesPercentFollow.Percent = SuppliesPercent.Percent;

            Tween fall = DOTween.To(() => SuppliesPercentFollow.Percent, x => SuppliesPercentFollow.Percent = x, 0,
                SuppliesFollowFallTime * SuppliesPercent.Percent);

            if (_suppliesTweenSequence != null) _suppliesTweenSequence.Kill();

            _suppliesTweenSequence = DOTween.Sequence();
            // The second argument makes the sequence run on unscaled time, so it keeps animating
            // when Time.timeScale is 0.
            _suppliesTweenSequence.SetUpdate(UpdateType.Normal, true);
            _suppliesTweenSequence.AppendInterval(SuppliesFollowDelay);
            _suppliesTweenSequence.Append(fall);
            _suppliesTweenSequence.PlayForward();
            
        }
        
        
        /// <summary>
        /// Returns the bar's 0–1 fill, not the 0–100 level passed to UpdateTerrorPercentage.
        /// </summary>
        public float GetTerrorPercentage()
        {
            return TerrorFillBar.fillAmount;
        }

        public void UpdateTerrorPercentage(int terrorLevel)
        {
            // Level is on a 0–100 scale: 45 gives a 0.45 fill and highlight position.
            TerrorFillBar.fillAmount = terrorLevel / 100.0f;
            TerrorHighlight.Percent = terrorLevel / 100.0f;
            _terrorPercent = terrorLevel;
            // Every call with a level of 91 or more runs the achievement check again, not just the
            // first crossing.
            if (terrorLevel > 90)
            {
                _achievementService.AllsWellCheck();
            }
        }

        public void UpdateManifestEffects(List<HeatQualitativeConsequence.ManifestEffect> effects)
        {
            EffectsGrid.UpdateManifestEffects(effects);
        }
        
        public void UpdateHull()
        {
            // Picks the HullChange animation: 0 when the bar is shrinking and 2 when it grows. It
            // is skipped when the value is unchanged or when Hull or MaxHull is zero.
            if (Hull != 0 && MaxHull != 0)
            {
               float newHullPercentage = (float)Hull / (float)MaxHull;

               if (HullPercent.Percent > newHullPercentage || HullPercent.Percent < newHullPercentage)
               {
                   HullChangeAnimator.SetInteger("HullChange", HullPercent.Percent > newHullPercentage ? 0 : 2);
               }
                
            }

            // A zero MaxHull skips the bar update entirely, which avoids dividing by zero.
            if (MaxHull != 0)
            {

                float perc = (float) Hull / (float) MaxHull;
                // Read before SetValue so it holds the bar's value from the previous update; the
                // tween duration scales with that gap, e.g. 5 × (0.8 − 0.5) = 1.5 s.
                float followPerc = HullPercent.Percent;
                HullPercent.SetValue(perc);
            
                Tween HullFallTween = DOTween.To(() => HullPercentFollow.Percent, x => HullPercentFollow.Percent = x, perc, HullFollowFallTime * (followPerc - perc));

                if (_hullTweenSequence != null) _hullTweenSequence.Kill();
                _hullTweenSequence = DOTween.Sequence();
                _hullTweenSequence.SetUpdate(UpdateType.Normal, true);
                _hullTweenSequence.AppendInterval(HullFollowDelay);
                _hullTweenSequence.Append(HullFallTween);
                _hullTweenSequence.PlayForward();
            }
        }
        
        public void UpdateCrew()
        {
            // Shown as "crew/quarters", e.g. "12/20".
            CrewValueText.text = Crew + "/" + Quarters;
        }
        
        /// <summary>
        /// Only forwards to UpdateHold; docking and hold changes share this path.
        /// </summary>
        public void UpdateOther()
        {
            UpdateHold();
        }
        
        public void UpdateHold()
        {
            HoldValueText.text = OccupiedHold + "/" + Hold;
        }
        
        /// <summary>
        /// Sets values through the properties so each refreshes its own visuals. On the first call
        /// MaxHull is still 0 when Hull is assigned, so the real hull update happens on the MaxHull
        /// assignment.
        /// </summary>
        public void Init(int startingFuel, float percentageFuel, int startingSupplies, float percentageSupplies, int startingCondition, int startingTerrorValue, bool isPlayerDocked, int playerHull, int playerMaxHull, int startingCrew, int startingQuarters)
        {
            // The supplies follow bar starts empty; it only fills when StartSuppliesFollowDrop
            // copies the main bar into it.
            SuppliesPercentFollow.Percent = 0.0f;
            Fuel = startingFuel;
            UpdateFuelPercentage(percentageFuel);
            Supplies = startingSupplies;
            UpdateSuppliesPercentage(percentageSupplies);
            Nightmares = startingCondition;
            UpdateTerrorPercentage(startingTerrorValue);
            PlayerIsDocked = isPlayerDocked;
            Hull = playerHull;
            MaxHull = playerMaxHull;
            Crew = startingCrew;
            Quarters = startingQuarters;
            
            // The tooltip methods are passed as delegates, not called here, so the text comes from
            // the fields at the time they run; both terror objects share one callback.
            Tooltip.Bind(FuelTooltipObj, "Fuel", FuelTooltip);
            Tooltip.Bind(SuppliesTooltipObj, "Supplies", SuppliesTooltip);
            Tooltip.Bind(TerrorTooltipObj, "Terror", TerrorTooltip);
            Tooltip.Bind(TerrorSkullTooltipObj, "Terror", TerrorTooltip);
            Tooltip.Bind(CrewTooltipObj, "Crew", CrewTooltip);
            Tooltip.Bind(HullTooltipObj, "Hull", HullTooltip);
            Tooltip.Bind(HoldTooltipObj, "Hold", HoldTooltip);

            // Seeds the cached state so Update does not refire the same trigger on its first
            // frame.
            SetTerrorAnimatorState(_characterUpdateHandler.GetTerrorState());
            _playerTerrorState = _characterUpdateHandler.GetTerrorState();

            UpdateNightmarePips();
            
            // Low flags are recomputed from the arguments. When both are low only the combined
            // flag is set here, and LowFuel and LowSupplies keep what the setters gave them
            // (true); for example, fuel 0 with supplies 1 sets the combined flag.
            var fuelLow = startingFuel <= 1;
            var supplyLow = startingSupplies <= 1;

            if (fuelLow && supplyLow)
            {
                    SurvivalHudAnimator.SetBool("LowFuelandSupplies",true);
            }
            else
            {
                SurvivalHudAnimator.SetBool("LowFuelandSupplies",false);
                
                SurvivalHudAnimator.SetBool("LowFuel",fuelLow);
                SurvivalHudAnimator.SetBool("LowSupplies",supplyLow);
            }
        }

        
        /// <summary>
        /// Polls each frame because the state is pulled from the handler rather than pushed; Unity
        /// stops calling this while the object is hidden.
        /// </summary>
        void Update()
        {
            if (_playerTerrorState != _characterUpdateHandler.GetTerrorState())
            {
                SetTerrorAnimatorState(_characterUpdateHandler.GetTerrorState());
            }
        }

        
        void SetTerrorAnimatorState(int state)
        {
            _playerTerrorState = state;
            // The trigger name carries the state number, so state 2 fires "TerrorState2" and the
            // animator needs a trigger for each state value.
            var trigger = "TerrorState" + state;
            SurvivalHudAnimator.SetTrigger(trigger);
        }
        
        string FuelTooltip()
        {
            // E.g. "3x barrels in hold. 46% remaining in current barrel."
            return Fuel + "x barrels in hold. " + _fuelPercent + "% remaining in current barrel.";
        }
        
        string SuppliesTooltip()
        {
            return Supplies + "x crates in hold. " + _suppliesPercent + "% remaining in current crate.";
        }
        
        string TerrorTooltip()
        {
            // Uses the nightmare quality's own description for the current level, followed by the
            // raw terror percent in brackets.
            return "Nightmares: " + _wellKnownQualityProvider.Nightmares().QualityLevelDescription(Nightmares) +
                   " (" + _terrorPercent + "%)";
        }
        
        string CrewTooltip()
        {
            return Crew + " crew members on board";
        }
        
        string HullTooltip()
        {
            return Hull + "/" + MaxHull;
        }
        
        string HoldTooltip()
        {
            return OccupiedHold + "/" + Hold ;
        }


        /// <summary>
        /// Disposal destroys the HUD's whole GameObject, so its tweens' targets go with it.
        /// </summary>
        public override void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Deactivating also stops Update, so terror triggers are not polled while hidden.
        /// </summary>
        public void HideHUDUiObject()
        {
            gameObject.SetActive(false);
        }

        public void ShowHUDUiObject()
        {
            gameObject.SetActive(true);
        }

        public Animator GetSurvivalHudAnimator()
        {
            return SurvivalHudAnimator;
        }
        
        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/SurvivalHUD"; } }

    }
}
