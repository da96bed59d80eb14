/*
 * The HUD view of player resources. Init receives every starting value in one call. After that,
 * individual values arrive through the settable properties and the Update methods. Fuel and
 * supplies take float percentages, while terror takes an int quality level. Manifest effects
 * arrive as a list of HeatQualitativeConsequence.ManifestEffect.
 */
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    /// <summary>
    /// Presenter view for player resources shown on the HUD.
    /// </summary>
    public interface ISurvivalHudPresenter : IPresenter
    {
        /// <summary>
        /// Fuel and supplies each arrive as a count together with a float percentage; the other
        /// resources arrive as counts only.
        /// </summary>
        void Init(int startingFuel, float percentageFuel, int startingSupplies, float percentageSupplies,
            int startingCondition, int startingTerror, bool b, int startingHull, int startingMaxHull,int startingCrew, int startingQuarters);
        void UpdateFuelPercentage(float f);
        void UpdateSuppliesPercentage(float f);
        void UpdateHull();
        void UpdateCrew();
        
        int Fuel { get; set; }
        int Supplies { get; set; }
        int Nightmares { get; set; }
        int Hull { get; set; }
        int MaxHull { get; set; }
        int Hold { get; set; }
        int OccupiedHold { get; set; }
        int Crew { get; set; }
        int Quarters { get; set; }
        
        void UpdateTerrorPercentage(int getEffectiveQualityLevel);
        void UpdateManifestEffects(List<HeatQualitativeConsequence.ManifestEffect> effects);
        void HideHUDUiObject();
        void ShowHUDUiObject();
        void StartSuppliesFollowDrop();
        TextMeshProUGUI Date { get; set; }
        Animator GetSurvivalHudAnimator();
        /// <summary>
        /// Returns terror as a float, whereas UpdateTerrorPercentage takes an int.
        /// </summary>
        float GetTerrorPercentage();
    }
}
