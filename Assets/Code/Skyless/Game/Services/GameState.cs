/*
 * Holds session-wide UI and game flags shared between services: plain booleans for simple state,
 * and UniRx reactive properties for values other code subscribes to. The reactive properties are
 * created in the constructor and can be rebuilt wholesale by InitGameStateReactiveProperties. That
 * ends every subscription on the old instances, so subscribers must subscribe again to the new
 * ones. GamePaused is tied to Unity's global time scale through SetupPausedBindings, and the
 * InChart and InDebugScreen setters also change TimeStopped and GamePaused respectively.
 */
#region Using Directives

using Priderel.Core;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using UniRx;
using UnityEngine;

#endregion Using Directives

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class GameState : IGameState
    {
        private readonly IPreferencesService _preferencesService;

        /// <summary>
        /// LargeFontEnabled starts from the saved preference; every other reactive flag starts
        /// false.
        /// </summary>
        public GameState(IPreferencesService preferencesService)
        {
            _preferencesService = preferencesService;

            LargeFontEnabled = new BoolReactiveProperty(_preferencesService.LargeFontEnabled);
            InPauseMenu = new BoolReactiveProperty(false);
            CannotChangeStorylet = new BoolReactiveProperty(false);
            ReturningToTitleScreen = new BoolReactiveProperty(false);
            GamePaused = new BoolReactiveProperty(false);
            InJettisonModal = new BoolReactiveProperty(false);
            HeatBarHalved = new BoolReactiveProperty(false);
            GamepadActive = new BoolReactiveProperty(false);
            IsDocked = new BoolReactiveProperty(false);
            InCharacterProgression = new BoolReactiveProperty(false);
            HasViewedChartWarning = new BoolReactiveProperty(false);
            PanelCurrentlyLogging = new BoolReactiveProperty(false);
            SetupPausedBindings();
        }

        /// <summary>
        /// Disposes each property before replacing it, which completes its subscriptions, and
        /// references taken from the old getters stop updating. PanelCurrentlyLogging keeps the
        /// same instance. GamepadActive alone is seeded from the previous property's Value instead
        /// of false.
        /// </summary>
        public void InitGameStateReactiveProperties()
        {
            LargeFontEnabled.Dispose();
            InPauseMenu.Dispose();
            CannotChangeStorylet.Dispose();
            ReturningToTitleScreen.Dispose();
            GamePaused.Dispose();
            InJettisonModal.Dispose();
            HeatBarHalved.Dispose();
            GamepadActive.Dispose();
            IsDocked.Dispose();
            InCharacterProgression.Dispose();
            HasViewedChartWarning.Dispose();
            
            LargeFontEnabled = new ReactiveProperty<bool>(_preferencesService.LargeFontEnabled);
            InPauseMenu = new BoolReactiveProperty(false);
            CannotChangeStorylet = new BoolReactiveProperty(false);
            ReturningToTitleScreen = new BoolReactiveProperty(false);
            GamePaused = new BoolReactiveProperty(false);
            IsDocked = new BoolReactiveProperty(false);
            InJettisonModal = new BoolReactiveProperty(false);
            HeatBarHalved = new BoolReactiveProperty(false);
            GamepadActive = new BoolReactiveProperty(GamepadActive.Value);
            InCharacterProgression = new BoolReactiveProperty(false);
            HasViewedChartWarning = new BoolReactiveProperty(false);
            
            // The pause binding must be attached again because the GamePaused it was bound to has
            // just been disposed.
            SetupPausedBindings();
        }

        /// <summary>
        /// BindTriggers receives a pause action and a resume action. Pausing sets TimeStopped and
        /// Time.timeScale 0, which freezes scaled time such as physics steps and Time.deltaTime;
        /// resuming sets the scale back to 1.
        /// </summary>
        private void SetupPausedBindings()
        {
            GamePaused.BindTriggers(() =>
            {
                TimeStopped = true;
                Time.timeScale = 0;
            }, () =>
            {
                TimeStopped = false;
                Time.timeScale = 1;
            });
        }

        public bool MainPanelOpen { get; set; }
        public bool SidePanelOpen { get; set; }
        public bool ReturningFromFirstTimeCharacterCreation { get; set; }
        public Vector3 CharacterCreationEntrance { get; set; }
        public bool TitleScreen { get; set; }
        public bool ViewingCredits { get; set; }
        public bool Fading { get; set; }
        public bool InWarpAnimation { get; set; }
        public ReactiveProperty<bool> ReturningToTitleScreen { get; set; }
        public ReactiveProperty<bool> GamepadActive { get; set; }
        public ReactiveProperty<bool> IsDocked { get; set; }
        public bool ReturningFromLegacy { get; set; }
        public bool CursorOverUI { get; set; }
        public ReactiveProperty<bool> GamePaused { get; set; }
        public bool InDeathScreen { get; set; }
        public bool ShipRenameInterfaceOpen { get; set; }
        public bool BankInterfaceOpen { get; set; }
        public ReactiveProperty<bool> InPauseMenu { get; set; }
        public ReactiveProperty<bool> LargeFontEnabled { get; set; }
        /// <summary>
        /// Written by the pause binding and by the InChart setter, so either can change it.
        /// </summary>
        public bool TimeStopped { get; set; }
        public bool IsMajorDock { get; set; }
        public bool ChangingLocomotives { get; set; }
        public bool PlayerHeadlightOff { get; set; }

        private bool _inModal;
        public bool InModal
        {
            get => _inModal;
            set => _inModal = value;
        }

        public bool FocusedOnTutorial { get; set; }

        public ReactiveProperty<bool> InJettisonModal { get; set; }
        public ReactiveProperty<bool> HeatBarHalved { get; set; }

        private bool _inChart;

        /// <summary>
        /// Setting InChart also sets TimeStopped to the same value, but leaves Time.timeScale and
        /// GamePaused untouched.
        /// </summary>
        public bool InChart
        {
            get => _inChart;
            set
            {
                TimeStopped = value;
                _inChart = value;
            }
        }
        public bool RecentlyInChart { get; set; }
        public ReactiveProperty<bool> InCharacterProgression { get; set; }
        public bool InVictoryScreen { get; set; }
        public bool PlayTestMode { get; set; }
        public bool AgentDebugVisible { get; set; }

        private bool _inDebugScreen;
        /// <summary>
        /// Only entering the debug screen forces GamePaused to true, notifying even if it already
        /// was; leaving it does not unpause.
        /// </summary>
        public bool InDebugScreen
        {
            get => _inDebugScreen;
            set
            {
                _inDebugScreen = value;
                if (_inDebugScreen)
                {
                    GamePaused.SetValueAndForceNotify(value);
                }
            } 
        }

        public ReactiveProperty<bool> CannotChangeStorylet { get; set; }
        public bool HasViewedIdents { get; set; }
        public bool HavePortToWarpTo { get; set; }
        public bool FullScreenPanelOpen { get; set; }
        public ReactiveProperty<bool> HasViewedChartWarning { get; set; }
        public bool EnteringTutorial { get; set; }
        public bool LoadingGame { get; set; }
        public ReactiveProperty<bool> PanelCurrentlyLogging { get; set; }
        public bool InterfaceRecentlySelected { get; set; }
        public bool RecentChangeToEquipment { get; set; }
        public bool SteamActive { get; set; }
        public bool GogActive { get; set; }
        public bool ViewedIntro { get; set; }
        public bool PreventBackAction { get; set; }
        public bool IsEligibleForMustEvent { get; set; }
    }
}
