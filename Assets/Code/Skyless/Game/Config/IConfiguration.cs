/*
 * Tuning values for the game, grouped roughly as storage paths, regions, player start, spawning,
 * damage, fuel and supplies, heat and overheating, terror, camera and chart, wrath and vengeance,
 * tutorial, port prospects and aiming assist. EditorMode is the only member with a setter. A few
 * values are methods, not properties, because they vary by a ProvocationEvent or an int index.
 */
using UnityEngine; 
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.AI;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    #pragma warning disable 1591

    public interface IConfiguration
    {
        /// <summary>
        /// Read-only here; DefaultPreferences.GameVersion is a separate constant.
        /// </summary>
        string GameVersion { get;  }
        /// <summary>
        /// Four locations: the data, root storage and resources directories, and a URL for the data
        /// root.
        /// </summary>
        string DataDirectory { get; }
        string RootStorageDirectory { get; }
        string ResourcesDirectory { get; }
        string DataRootDirectoryUrl { get; }
        RegionData[] BaseGameRegions { get; }
        float ProcGenPadding { get; }
        bool EditorMode { get; set; }

        Vector2 MinResolution { get; }

        int        HighWildernessAreaId { get; }
        int        HighWildernessSettingId { get; }
        string       DefaultPlayerName { get; }
        int        MaxPlayerLevel { get; }
        Vector2    PlayerStartLocation { get; }
        int        DefaultSpawnPeriod { get; }
        int        GlobalSpawnRate { get; }
        int        SpawnDistance { get; }
        int        LayoutDistance { get; }
        float      CooldownBetweenDamage { get; }
        int        BaseDamage { get; }
        int        SomeDamageModifier { get; }
        int        LotsDamageModifier { get; }
        float      FuelConsumptionModifier { get; }
        float      BaseSupplyConsumption { get; }
        float      CrewSupplyConsumption { get; }
        int        AgentTimeoutCheckSeconds { get; }
        /// <summary>
        /// Heat settings: gain per lateral burst, dissipation, hull damage from heat, the
        /// overheating duration, reduction and exit period, and MaxHeat with the NearOverheat mark
        /// as ints.
        /// </summary>
        float      HeatPerBurstLateral { get; }
        float      HeatDissipation { get; }
        int        ProvocationTime { get; }
        float      HeatHullDamage { get; }
        float      OverheatingDuration { get; }
        float      OverheatingHeatReduction { get; }
        float      OverheatingExitPeriod { get; }
        int        MaxHeat { get; }
        int        NearOverheat { get; }
        int        FogMaskTileWidth { get; }
        float      CombatAggroRange { get; }
        float      SuppliesConsumedByScout { get; }
        float      DockAnimDuration { get; }
        int        ValiedDockAngle { get; }
        float      AgentDisCheck { get; }
        float      InCombatCheckDistance { get; }
        int        SpawnPlacementAttempts { get; }
        /// <summary>
        /// Terror gain comes as base, medium and max rates, next to a loss rate and a music
        /// threshold.
        /// </summary>
        float      BaseTerrorGain { get; }
        float      MedTerrorGain { get; }
        float      MaxTerrorGain { get; }
        float      TerrorLoss { get; }
        float      TerrorMusicThreshold { get; }
        float      MinZoom { get; }
        float      PunchoutIncrease { get; }
        float      LeavingDistance1 { get; }
        float      LeavingDistance2 { get; }
        float      CameraClampDistance { get; }
        int        HaloDamagePeriod { get; }
        int        HaloQEffectPeriod { get; }
        int        SurroundingLeavesRadius { get; }
        /// <summary>
        /// Search range and items found each come as a level 1 and level 2 pair.
        /// </summary>
        float      SearchRangeLevel1 { get; }
        float      SearchRangeLevel2 { get; }
        int        ItemsFoundLevel1 { get; }
        int        ItemsFoundLevel2 { get; }
        float      IncreaseSpeedScale { get; }
        float      ForceToMaxSpeedScaleDecrease { get; }

        /// <summary>
        /// Cooldown is looked up per ProvocationEvent, not stored as a single value.
        /// </summary>
        float ProvocationCooldown(ProvocationEvent e);

        float      WrathChainingDistance { get; }
        float      WrathUnchainingDistance { get; }
        int        VengenceAmount { get; }
        float      VengenceDistance { get; }
        float      CombatTheshold { get; }
        float      Level1DamageTheshold { get; }
        float      Level2DamageTheshold { get; }
        float      ChartUpdateRadius { get; }
        float      BaseFuelTime { get; }
        /// <summary>
        /// Chart zoom limits, kept apart from the MinZoom camera value above.
        /// </summary>
        float      MinChartZoom { get; }
        float      MaxChartZoom { get; }
        float      LabelFadeThreshold { get; }
        float      ChartRegionFadeTime { get; }
        float      ChartRegionDelay { get; }
        float      AmbientLerpDuration { get; }
        float      TurretDistanceThreshold { get; }
        float      AgentTypeNameCooldown { get; }
        float      HideNameAfter { get; }
        float AmbientVisibleTime { get; }
        float AmbientFadeTime { get; }
        float      ChainOverlapTime { get; }
        int        DockTerrorReduction { get; }
        int        DefaultPersona { get; }
        int        TutorialPersona { get; }

        float      StartingFuelGauge { get; }
        float StartingSuppliesGauge { get; }
        string     StartingVesselName { get; }
        string     DiscoveryVesselName { get; }

        /// <summary>
        /// Two tutorial radii, one for storylets and one for returning, and a timer for collapsing
        /// the area interface on its own.
        /// </summary>
        float TutorialStoryletRadius { get; }
        float TutorialReturnRadius { get; }
        float AreaInterfaceAutoCollapseTimer { get; }

        /// <summary>
        /// Prospect limits: one overall allowance, and per-port maximums for bargains, prospects
        /// and smuggling prospects.
        /// </summary>
        int ProspectsAllowed { get; }
        int MaxBargainsAvailableAtPort { get; }
        int MaxProspectsAvailableAtPort { get; }
        int MaxSmugglingProspectsAvailableAtPort { get; }

        /// <summary>
        /// These methods take an int index; which values are valid is set by the implementation.
        /// </summary>
        float ProjectileSpeedMod(int i);
        float SurvivalTimerMod(int i);

        /// <summary>
        /// Aiming assist is set by four values, each looked up by the same kind of int index.
        /// </summary>
        float AimingAssistMod(int i);
        float AimingAssistTurningForce(int i);
        float AimingAssistTargetRadius(int i);
        float AimingAssistMaxAngle(int i);

        float MusicDelayTime { get; }
    }

}
