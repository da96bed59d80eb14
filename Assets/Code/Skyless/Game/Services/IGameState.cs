/*
 * Game-wide flags for UI, docking, pause and platform state. Most are plain get/set bools, while a
 * subset are UniRx ReactiveProperty<bool> so listeners can subscribe to changes.
 * InitGameStateReactiveProperties is the init call named for that subset. Because each reactive
 * member also has a setter, assigning a new ReactiveProperty leaves earlier subscribers attached
 * to the old instance.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UniRx;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IGameState
    {
        bool ReturningFromFirstTimeCharacterCreation { get; set; }
        /// <summary>
        /// A Unity Vector3 position, the only member that is neither bool nor
        /// ReactiveProperty&lt;bool&gt;.
        /// </summary>
        Vector3 CharacterCreationEntrance { get; set; }

        void InitGameStateReactiveProperties();

        bool InWarpAnimation { get; set; }
        bool MainPanelOpen { get; set; }
        /// <summary>
        /// MainPanelOpen and SidePanelOpen share names with IControllerService methods, but here
        /// they are settable flags.
        /// </summary>
        bool SidePanelOpen { get; set; }

        bool TitleScreen { get; set; }
        bool ViewingCredits { get; set; }
        bool Fading { get; set; }

        /// <summary>
        /// One of twelve ReactiveProperty&lt;bool&gt; members; read and write their state through
        /// Value so subscribers are notified.
        /// </summary>
        ReactiveProperty<bool> ReturningToTitleScreen { get; set; }
        ReactiveProperty<bool> GamepadActive { get; set; } 
        ReactiveProperty<bool> IsDocked { get; set; } 
        bool InDeathScreen { get; set; } 
        bool BankInterfaceOpen { get; set; }  
        bool ShipRenameInterfaceOpen { get; set; }  
        bool LoadingGame { get; set; } 
        ReactiveProperty<bool> GamePaused { get; set; } 
        ReactiveProperty<bool> InPauseMenu { get; set; } 
        bool TimeStopped { get; set; }   
        bool IsMajorDock { get; set; }  
        bool ChangingLocomotives { get; set; }  
        bool PlayerHeadlightOff { get; set; }  
        bool InModal { get; set; }  
        ReactiveProperty<bool> InJettisonModal { get; set; } 
        ReactiveProperty<bool> HeatBarHalved { get; set; } 
        bool InChart { get; set; }  
        bool RecentlyInChart { get; set; }  
        ReactiveProperty<bool> InCharacterProgression { get; set; } 
        bool PlayTestMode { get; set; }  
        bool AgentDebugVisible { get; set; } 
        bool InDebugScreen { get; set; } 
        ReactiveProperty<bool> CannotChangeStorylet { get; set; } 
        /// <summary>
        /// Reactive here, while IPreferencesService has a plain bool of the same name; the two are
        /// separate properties.
        /// </summary>
        ReactiveProperty<bool> LargeFontEnabled { get; set; } 
        bool HasViewedIdents { get; set; } 
        bool HavePortToWarpTo { get; set; }  
        bool ReturningFromLegacy { get; set; } 
        bool CursorOverUI { get; set; } 
        bool FullScreenPanelOpen { get; set; } 
        ReactiveProperty<bool> HasViewedChartWarning { get; set; } 
        bool EnteringTutorial { get; set; } 
        ReactiveProperty<bool> PanelCurrentlyLogging { get; set; }
        bool InterfaceRecentlySelected { get; set; } 
        bool FocusedOnTutorial { get; set; } 
        bool ViewedIntro { get; set; } 
        bool RecentChangeToEquipment { get; set; } 
        bool SteamActive { get; set; } 
        /// <summary>
        /// SteamActive and GogActive are independent bools, so nothing in this interface keeps both
        /// from being true.
        /// </summary>
        bool GogActive { get; set; } 
        bool InVictoryScreen { get; set; } 
        bool PreventBackAction { get; set; }  
        bool IsEligibleForMustEvent { get; set; }  
    }
}
