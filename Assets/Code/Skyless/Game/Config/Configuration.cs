/*
 * Holds the game's tuning values in a Unity asset edited in the inspector and serves them through
 * IConfiguration. Nearly every property returns its serialized field unchanged.
 * DataRootDirectoryUrl turns a relative setting into a file URL, and EditorMode is the one value
 * with a setter. The seven per-index lookups read float arrays through ValueAt, which clamps the
 * index into range and returns 0 for a missing or empty array.
 */
using System;
using System.IO;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    /// <summary>
    /// CreateAssetMenu adds a Skyless Objects/Configuration entry to the editor's create menu. Each
    /// asset created there is a separate set of values, and the game reads whichever instance is
    /// supplied to it as IConfiguration.
    /// </summary>
    [CreateAssetMenu(fileName = "Skyless Configuration", menuName = "Skyless Objects/Configuration")]
    public class Configuration : ScriptableObject, IConfiguration
    {
        /// <summary>
        /// SerializeField makes Unity fill these private fields from the asset, so their values
        /// live in the inspector, not here. Unity matches stored data by field name, so renaming a
        /// field loses its saved value unless the old name is carried over, for example with
        /// FormerlySerializedAs.
        /// </summary>
        [SerializeField] private string _gameVersion;
        /// <summary>
        /// _dataDirectory, _rootStorageDirectory and _resourcesDirectory are handed out as stored.
        /// _dataRootDirectoryUrl may hold either an absolute URI or a path relative to the game's
        /// data folder; see DataRootDirectoryUrl.
        /// </summary>
        [SerializeField] private string _dataDirectory;
        [SerializeField] private string _rootStorageDirectory;
        [SerializeField] private string _resourcesDirectory;
        [SerializeField] private string _dataRootDirectoryUrl;
        [SerializeField] private RegionData[] _baseGameRegions;
        [SerializeField] private float _procGenPadding;
        [SerializeField] private bool _editorMode;
        /// <summary>
        /// _minResolution and _playerStartLocation are edited as two floats in the inspector; since
        /// Vector2 is a struct, callers get copies and can't change the asset through them.
        /// </summary>
        [SerializeField] private Vector2 _minResolution;
        [SerializeField] private int _highWildernessAreaId;
        [SerializeField] private int _highWildernessSettingId;
        [SerializeField] private string _defaultPlayerName;
        [SerializeField] private int _maxPlayerLevel;
        [SerializeField] private Vector2 _playerStartLocation;
        [SerializeField] private int _defaultSpawnPeriod;
        [SerializeField] private int _globalSpawnRate;
        [SerializeField] private int _spawnDistance;
        [SerializeField] private int _layoutDistance;
        [SerializeField] private float _cooldownBetweenDamage;
        [SerializeField] private int _baseDamage;
        [SerializeField] private int _someDamageModifier;
        [SerializeField] private int _lotsDamageModifier;
        [SerializeField] private float _fuelConsumptionModifier;
        [SerializeField] private float _baseSupplyConsumption;
        [SerializeField] private float _crewSupplyConsumption;
        [SerializeField] private int _agentTimeoutCheckSeconds;
        [SerializeField] private float _heatPerBurstLateral;
        [SerializeField] private float _heatDissipation;
        [SerializeField] private int _provocationTime;
        [SerializeField] private float _heatHullDamage;
        [SerializeField] private float _overheatingDuration;
        [SerializeField] private float _overheatingHeatReduction;
        [SerializeField] private float _overheatingExitPeriod;
        [SerializeField] private int _maxHeat;
        [SerializeField] private int _nearOverheat;
        [SerializeField] private int _fogMaskTileWidth;
        [SerializeField] private float _combatAggroRange;
        [SerializeField] private float _suppliesConsumedByScout;
        [SerializeField] private float _dockAnimDuration;
        [SerializeField] private int _valiedDockAngle;
        [SerializeField] private float _agentDisCheck;
        [SerializeField] private float _inCombatCheckDistance;
        [SerializeField] private int _spawnPlacementAttempts;
        [SerializeField] private float _baseTerrorGain;
        [SerializeField] private float _medTerrorGain;
        [SerializeField] private float _maxTerrorGain;
        [SerializeField] private float _terrorLoss;
        [SerializeField] private float _terrorMusicThreshold;
        [SerializeField] private float _minZoom;
        [SerializeField] private float _punchoutIncrease;
        [SerializeField] private float _leavingDistance1;
        [SerializeField] private float _leavingDistance2;
        [SerializeField] private float _cameraClampDistance;
        [SerializeField] private int _haloDamagePeriod;
        [SerializeField] private int _haloQEffectPeriod;
        [SerializeField] private int _surroundingLeavesRadius;
        /// <summary>
        /// The level-one and level-two values are separate fields rather than arrays, so unlike the
        /// ValueAt lookups they take no index and do no clamping.
        /// </summary>
        [SerializeField] private float _searchRangeLevel1;
        [SerializeField] private float _searchRangeLevel2;
        [SerializeField] private int _itemsFoundLevel1;
        [SerializeField] private int _itemsFoundLevel2;
        [SerializeField] private float _increaseSpeedScale;
        [SerializeField] private float _forceToMaxSpeedScaleDecrease;
        [SerializeField] private float _wrathChainingDistance;
        [SerializeField] private float _wrathUnchainingDistance;
        [SerializeField] private int _vengenceAmount;
        [SerializeField] private float _vengenceDistance;
        [SerializeField] private float _combatTheshold;
        [SerializeField] private float _level1DamageTheshold;
        [SerializeField] private float _level2DamageTheshold;
        [SerializeField] private float _chartUpdateRadius;
        [SerializeField] private float _baseFuelTime;
        [SerializeField] private float _minChartZoom;
        [SerializeField] private float _maxChartZoom;
        [SerializeField] private float _labelFadeThreshold;
        [SerializeField] private float _chartRegionFadeTime;
        [SerializeField] private float _chartRegionDelay;
        [SerializeField] private float _ambientLerpDuration;
        [SerializeField] private float _turretDistanceThreshold;
        [SerializeField] private float _agentTypeNameCooldown;
        [SerializeField] private float _hideNameAfter;
        [SerializeField] private float _ambientVisibleTime;
        [SerializeField] private float _ambientFadeTime;
        [SerializeField] private float _chainOverlapTime;
        [SerializeField] private int _dockTerrorReduction;
        [SerializeField] private int _defaultPersona;
        [SerializeField] private int _tutorialPersona;
        [SerializeField] private float _startingFuelGauge;
        [SerializeField] private float _startingSuppliesGauge;
        [SerializeField] private string _startingVesselName;
        [SerializeField] private string _discoveryVesselName;
        [SerializeField] private float _tutorialStoryletRadius;
        [SerializeField] private float _tutorialReturnRadius;
        [SerializeField] private float _areaInterfaceAutoCollapseTimer;
        [SerializeField] private int _prospectsAllowed;
        [SerializeField] private int _maxBargainsAvailableAtPort;
        [SerializeField] private int _maxProspectsAvailableAtPort;
        [SerializeField] private int _maxSmugglingProspectsAvailableAtPort;
        [SerializeField] private float _musicDelayTime;
        /// <summary>
        /// These arrays are read only through ValueAt, so each may hold any number of entries: an
        /// index past the end reuses the last entry, and an empty or unset array yields 0.
        /// </summary>
        [SerializeField] private float[] _provocationCooldowns;
        [SerializeField] private float[] _projectileSpeedMods;
        [SerializeField] private float[] _survivalTimerMods;
        [SerializeField] private float[] _aimingAssistMods;
        [SerializeField] private float[] _aimingAssistTurningForces;
        [SerializeField] private float[] _aimingAssistTargetRadii;
        [SerializeField] private float[] _aimingAssistMaxAngles;

        public string GameVersion
        {
            get { return _gameVersion; }
        }

        public string DataDirectory
        {
            get { return _dataDirectory; }
        }

        public string RootStorageDirectory
        {
            get { return _rootStorageDirectory; }
        }

        public string ResourcesDirectory
        {
            get { return _resourcesDirectory; }
        }

        // A relative setting names a folder beside the game's files (where the readable content is shipped), as a file URL
        public string DataRootDirectoryUrl
        {
            // Uri.IsWellFormedUriString with UriKind.Absolute accepts a setting that already
            // carries a scheme, such as an http or file URI, and it is returned untouched. A plain
            // relative path such as "Content" fails this test and falls through.
            get
            {
                if (Uri.IsWellFormedUriString(_dataRootDirectoryUrl, UriKind.Absolute))
                {
                    return _dataRootDirectoryUrl;
                }
                // Path.Combine joins the setting onto Application.dataPath, and Uri.AbsoluteUri
                // renders the result with a file scheme and escaped characters, so "My Content"
                // ends up as a file URI ending in My%20Content. If the setting is itself a rooted
                // path, Path.Combine returns it alone and dataPath is ignored. This is computed on
                // every read, so it follows the running player's or editor's data path.
                return new Uri(Path.Combine(Application.dataPath, _dataRootDirectoryUrl)).AbsoluteUri;
            }
        }

        /// <summary>
        /// Returns the field's own array, not a copy, so a caller that writes into it changes the
        /// regions every other reader of this asset sees.
        /// </summary>
        public RegionData[] BaseGameRegions
        {
            get { return _baseGameRegions; }
        }

        public float ProcGenPadding
        {
            get { return _procGenPadding; }
        }

        /// <summary>
        /// A change made through the setter lands on this asset instance, so every holder of the
        /// same Configuration sees it. In the Unity editor, a change made during play stays in the
        /// asset after play stops.
        /// </summary>
        public bool EditorMode
        {
            get { return _editorMode; }
            set { _editorMode = value; }
        }

        public Vector2 MinResolution
        {
            get { return _minResolution; }
        }

        public int HighWildernessAreaId
        {
            get { return _highWildernessAreaId; }
        }

        public int HighWildernessSettingId
        {
            get { return _highWildernessSettingId; }
        }

        public string DefaultPlayerName
        {
            get { return _defaultPlayerName; }
        }

        /// <summary>
        /// This value is only passed through. AchievementService takes the top level from the level
        /// progression's highest Stature instead, so the two can disagree if the assets are edited
        /// separately.
        /// </summary>
        public int MaxPlayerLevel
        {
            get { return _maxPlayerLevel; }
        }

        public Vector2 PlayerStartLocation
        {
            get { return _playerStartLocation; }
        }

        public int DefaultSpawnPeriod
        {
            get { return _defaultSpawnPeriod; }
        }

        public int GlobalSpawnRate
        {
            get { return _globalSpawnRate; }
        }

        public int SpawnDistance
        {
            get { return _spawnDistance; }
        }

        public int LayoutDistance
        {
            get { return _layoutDistance; }
        }

        public float CooldownBetweenDamage
        {
            get { return _cooldownBetweenDamage; }
        }

        public int BaseDamage
        {
            get { return _baseDamage; }
        }

        public int SomeDamageModifier
        {
            get { return _someDamageModifier; }
        }

        public int LotsDamageModifier
        {
            get { return _lotsDamageModifier; }
        }

        public float FuelConsumptionModifier
        {
            get { return _fuelConsumptionModifier; }
        }

        public float BaseSupplyConsumption
        {
            get { return _baseSupplyConsumption; }
        }

        public float CrewSupplyConsumption
        {
            get { return _crewSupplyConsumption; }
        }

        public int AgentTimeoutCheckSeconds
        {
            get { return _agentTimeoutCheckSeconds; }
        }

        public float HeatPerBurstLateral
        {
            get { return _heatPerBurstLateral; }
        }

        public float HeatDissipation
        {
            get { return _heatDissipation; }
        }

        public int ProvocationTime
        {
            get { return _provocationTime; }
        }

        public float HeatHullDamage
        {
            get { return _heatHullDamage; }
        }

        public float OverheatingDuration
        {
            get { return _overheatingDuration; }
        }

        public float OverheatingHeatReduction
        {
            get { return _overheatingHeatReduction; }
        }

        public float OverheatingExitPeriod
        {
            get { return _overheatingExitPeriod; }
        }

        public int MaxHeat
        {
            get { return _maxHeat; }
        }

        public int NearOverheat
        {
            get { return _nearOverheat; }
        }

        public int FogMaskTileWidth
        {
            get { return _fogMaskTileWidth; }
        }

        public float CombatAggroRange
        {
            get { return _combatAggroRange; }
        }

        public float SuppliesConsumedByScout
        {
            get { return _suppliesConsumedByScout; }
        }

        public float DockAnimDuration
        {
            get { return _dockAnimDuration; }
        }

        public int ValiedDockAngle
        {
            get { return _valiedDockAngle; }
        }

        public float AgentDisCheck
        {
            get { return _agentDisCheck; }
        }

        public float InCombatCheckDistance
        {
            get { return _inCombatCheckDistance; }
        }

        public int SpawnPlacementAttempts
        {
            get { return _spawnPlacementAttempts; }
        }

        public float BaseTerrorGain
        {
            get { return _baseTerrorGain; }
        }

        public float MedTerrorGain
        {
            get { return _medTerrorGain; }
        }

        public float MaxTerrorGain
        {
            get { return _maxTerrorGain; }
        }

        public float TerrorLoss
        {
            get { return _terrorLoss; }
        }

        public float TerrorMusicThreshold
        {
            get { return _terrorMusicThreshold; }
        }

        public float MinZoom
        {
            get { return _minZoom; }
        }

        public float PunchoutIncrease
        {
            get { return _punchoutIncrease; }
        }

        public float LeavingDistance1
        {
            get { return _leavingDistance1; }
        }

        public float LeavingDistance2
        {
            get { return _leavingDistance2; }
        }

        public float CameraClampDistance
        {
            get { return _cameraClampDistance; }
        }

        public int HaloDamagePeriod
        {
            get { return _haloDamagePeriod; }
        }

        public int HaloQEffectPeriod
        {
            get { return _haloQEffectPeriod; }
        }

        public int SurroundingLeavesRadius
        {
            get { return _surroundingLeavesRadius; }
        }

        public float SearchRangeLevel1
        {
            get { return _searchRangeLevel1; }
        }

        public float SearchRangeLevel2
        {
            get { return _searchRangeLevel2; }
        }

        public int ItemsFoundLevel1
        {
            get { return _itemsFoundLevel1; }
        }

        public int ItemsFoundLevel2
        {
            get { return _itemsFoundLevel2; }
        }

        public float IncreaseSpeedScale
        {
            get { return _increaseSpeedScale; }
        }

        public float ForceToMaxSpeedScaleDecrease
        {
            get { return _forceToMaxSpeedScaleDecrease; }
        }

        public float WrathChainingDistance
        {
            get { return _wrathChainingDistance; }
        }

        public float WrathUnchainingDistance
        {
            get { return _wrathUnchainingDistance; }
        }

        public int VengenceAmount
        {
            get { return _vengenceAmount; }
        }

        public float VengenceDistance
        {
            get { return _vengenceDistance; }
        }

        public float CombatTheshold
        {
            get { return _combatTheshold; }
        }

        public float Level1DamageTheshold
        {
            get { return _level1DamageTheshold; }
        }

        public float Level2DamageTheshold
        {
            get { return _level2DamageTheshold; }
        }

        public float ChartUpdateRadius
        {
            get { return _chartUpdateRadius; }
        }

        public float BaseFuelTime
        {
            get { return _baseFuelTime; }
        }

        public float MinChartZoom
        {
            get { return _minChartZoom; }
        }

        public float MaxChartZoom
        {
            get { return _maxChartZoom; }
        }

        public float LabelFadeThreshold
        {
            get { return _labelFadeThreshold; }
        }

        public float ChartRegionFadeTime
        {
            get { return _chartRegionFadeTime; }
        }

        public float ChartRegionDelay
        {
            get { return _chartRegionDelay; }
        }

        public float AmbientLerpDuration
        {
            get { return _ambientLerpDuration; }
        }

        public float TurretDistanceThreshold
        {
            get { return _turretDistanceThreshold; }
        }

        public float AgentTypeNameCooldown
        {
            get { return _agentTypeNameCooldown; }
        }

        public float HideNameAfter
        {
            get { return _hideNameAfter; }
        }

        /// <summary>
        /// Together with AmbientFadeTime this sets a TransientMessage's lifetime: fade time counted
        /// twice plus visible time. For example, visible 3 and fade 0.5 give 0.5 * 2 + 3 = 4
        /// seconds.
        /// </summary>
        public float AmbientVisibleTime
        {
            get { return _ambientVisibleTime; }
        }

        public float AmbientFadeTime
        {
            get { return _ambientFadeTime; }
        }

        public float ChainOverlapTime
        {
            get { return _chainOverlapTime; }
        }

        public int DockTerrorReduction
        {
            get { return _dockTerrorReduction; }
        }

        public int DefaultPersona
        {
            get { return _defaultPersona; }
        }

        public int TutorialPersona
        {
            get { return _tutorialPersona; }
        }

        public float StartingFuelGauge
        {
            get { return _startingFuelGauge; }
        }

        public float StartingSuppliesGauge
        {
            get { return _startingSuppliesGauge; }
        }

        public string StartingVesselName
        {
            get { return _startingVesselName; }
        }

        public string DiscoveryVesselName
        {
            get { return _discoveryVesselName; }
        }

        public float TutorialStoryletRadius
        {
            get { return _tutorialStoryletRadius; }
        }

        public float TutorialReturnRadius
        {
            get { return _tutorialReturnRadius; }
        }

        public float AreaInterfaceAutoCollapseTimer
        {
            get { return _areaInterfaceAutoCollapseTimer; }
        }

        public int ProspectsAllowed
        {
            get { return _prospectsAllowed; }
        }

        public int MaxBargainsAvailableAtPort
        {
            get { return _maxBargainsAvailableAtPort; }
        }

        public int MaxProspectsAvailableAtPort
        {
            get { return _maxProspectsAvailableAtPort; }
        }

        public int MaxSmugglingProspectsAvailableAtPort
        {
            get { return _maxSmugglingProspectsAvailableAtPort; }
        }

        public float MusicDelayTime
        {
            get { return _musicDelayTime; }
        }

        /// <summary>
        /// Casts the event to its underlying int, so the array's entries must follow the enum's
        /// numeric values. The event with value 2 reads the third entry, and any event past the
        /// array's end reads the last entry.
        /// </summary>
        public float ProvocationCooldown(ProvocationEvent e)
        {
            return ValueAt(_provocationCooldowns, (int) e);
        }

        /// <summary>
        /// These six lookups take a raw index and differ only in the array they read. All share
        /// ValueAt's clamping, so an array of three entries answers index 5 with its third entry
        /// and index -1 with its first.
        /// </summary>
        public float ProjectileSpeedMod(int i)
        {
            return ValueAt(_projectileSpeedMods, i);
        }

        public float SurvivalTimerMod(int i)
        {
            return ValueAt(_survivalTimerMods, i);
        }

        public float AimingAssistMod(int i)
        {
            return ValueAt(_aimingAssistMods, i);
        }

        public float AimingAssistTurningForce(int i)
        {
            return ValueAt(_aimingAssistTurningForces, i);
        }

        public float AimingAssistTargetRadius(int i)
        {
            return ValueAt(_aimingAssistTargetRadii, i);
        }

        public float AimingAssistMaxAngle(int i)
        {
            return ValueAt(_aimingAssistMaxAngles, i);
        }

        /// <summary>
        /// Returns 0 for a null or empty array instead of indexing into it, and otherwise clamps
        /// the index into the array's bounds, so no index value can throw here.
        /// </summary>
        private static float ValueAt(float[] values, int index)
        {
            if (values == null || values.Length == 0)
            {
                return 0f;
            }
            // Mathf.Clamp is inclusive at both ends, so with length 4 the index is held to 0..3: 2
            // stays 2, 9 becomes 3 and -4 becomes 0.
            return values[Mathf.Clamp(index, 0, values.Length - 1)];
        }
    }
}
