/*
 * Represents a dockable port and runs the player's dock and undock interaction with it. Unity's 2D
 * trigger callbacks track whether the player's ship is inside the port's area and lined up with
 * it, and update the on-screen "Dock" prompt. The Interact control, and a Vertical or Cruise key
 * press, lead to Dock or Undock, which hand the work to IDockingService. FinishedDockingSequence
 * then ends the sequence, grants the first-dock tutorial step once for each port, and restores the
 * prompt. _inDockArea, _inDockingSequence and _validAngle are shared across these paths and gate
 * every action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Audio.Classes;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Enums;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using Skyless.Assets.Code.Skyless.Audio.Monobehaviors;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    public class PortBehaviour : LandmarkBehaviour
    {
        [Inject]
        public IDockingService DockingService;

        [Tooltip("A Comma seperated list")]
        public string BazaarItemTags = string.Empty;

        public string BazaarTitle = string.Empty;
        
        public string BazaarCopyText = string.Empty;

        public bool IsMajorPort = false;

        public bool IsPlatform = false;

        public bool ShowShopsOnPlatform = false;

        [Inject] private ICharacterService _characterService;
        [Inject] private IPlayerInput _playerInput;
        [Inject] private IGameState _gameState;
        [Inject] private IInteractionPrompt _interactionPrompt;
        [Inject] private IConfiguration _config;
        [Inject] private IControllerService _controllerService;
        [Inject] private ITutorialService _tutorialService;

        [HideInInspector]
        public int SettingId = 0;

        [HideInInspector]
        public List<int> ListofAreas = new List<int>();

        public int ExportQualityId;

        [Required] public Animator DockAnimation;

        [Required] public RandomClip DockingAudio;

        /// <summary>
        /// _inDockArea is true while the player's ship overlaps this port's trigger.
        /// _inDockingSequence is true from the moment Dock or Undock hands off to the docking
        /// service until FinishedDockingSequence runs, and it blocks any new dock or undock in
        /// between.
        /// </summary>
        private bool _inDockArea = false;
        private bool _inDockingSequence = false;

        /// <summary>
        /// _validAngle holds the current alignment result. _angleBefore holds the result from the
        /// previous physics step, so the prompt is only shown or hidden when alignment actually
        /// changes.
        /// </summary>
        private bool _validAngle = false;
        private bool _angleBefore = false;

        private List<IDisposable> _disposables = new List<IDisposable>();

        /// <summary>
        /// Set by StartingDock and consumed by the next OnTriggerStay2D with the player, which
        /// docks without any input and then clears it.
        /// </summary>
        private bool _isStartingDock = false;

        public void Awake()
        {
            _inDockArea = false;

            _validAngle = false;
            _angleBefore = false;

            DockingService.SetPortAvailableForWarp();

            // Adds a "not yet awarded" entry for this port, so that the indexer lookup in
            // FinishedDockingSequence finds a key for InstanceId. Existing entries are left alone,
            // so a port already awarded stays awarded.
            if (_characterService.CurrentCharacter != null && !_characterService.CurrentCharacter.TerrorDockAwards.ContainsKey(InstanceId))
                _characterService.CurrentCharacter.TerrorDockAwards.Add(InstanceId, false);

            //Static controls
            _controllerService.BindActionToPanel(PanelType.Traversal, ControlOption.Interact, InteractPressed);
            
            // The subscription is kept in _disposables so that OnDestroy can end it together with
            // the port.
            _disposables.Add(
                _playerInput.WhenKeyDown
                    .Where((x) => x.Option == ControlOption.Vertical || x.Option == ControlOption.Cruise)
                    .Subscribe((y) => AttemptingToMove()));
        }
        
        public override void StartingDock()
        {
            _isStartingDock = true;
        }

        public void Discovered()
        {
            if (!IsDiscovered.Value)
                IsDiscovered.SetValueAndForceNotify(true);
        }

        /// <summary>
        /// Does nothing unless the player is docked, either by game state or by the docking
        /// service's own state, and also does nothing on the victory screen. A move key while
        /// docked here undocks. A move key while outside the area, with the game not docked but the
        /// service reporting Docked, triggers the service's discovery interaction instead.
        /// </summary>
        private void AttemptingToMove()
        {
            if ((!_gameState.IsDocked.Value && DockingService.ReturnDockingState() != DockingState.Docked) || _gameState.InVictoryScreen) { return; }

            if (_inDockArea && !_inDockingSequence && _gameState.IsDocked.Value && !_gameState.GamePaused.Value)
            {
                Undock();
            }
            else if (!_inDockArea && !_inDockingSequence && !_gameState.IsDocked.Value && DockingService.ReturnDockingState() == DockingState.Docked)
            {
                DockingService.TriggerDiscoveryInteraction();
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            TriggerEntered(other);
        }

        private void OnTriggerExit2D(Collider2D other)
        {
            TriggeredExit(other);
        }

        /// <summary>
        /// Runs every physics step the player overlaps the trigger. A locomotive change takes
        /// priority and returns early, then a pending starting dock, then the alignment check while
        /// undocked.
        /// </summary>
        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                if (_gameState.ChangingLocomotives)
                {
                    DockingService.FinishedChangingLocomotives();
                    return;
                }
                if (_isStartingDock)
                {
                    _inDockArea = true;
                    DockingService.DockAtStart(this, this.IsMajorPort);

                    _isStartingDock = false;
                }
                else if (!_gameState.IsDocked.Value)
                {
                    _angleBefore = _validAngle;

                    // DeltaAngle gives the signed shortest difference, and Abs maps it into 0 to
                    // 180. Docking works bow-first or stern-first. With ValiedDockAngle 20, a ship
                    // at 170° against a port at 0° gives 170, and 170 ≥ 160, so the angle is
                    // valid.
                    float angle = Mathf.Abs(Mathf.DeltaAngle(other.transform.eulerAngles.z, transform.eulerAngles.z));
                    _validAngle = angle <= _config.ValiedDockAngle || angle >= 180 - _config.ValiedDockAngle;
                    
                    if (_validAngle != _angleBefore)
                    {
                        string control = _playerInput.ReturnReadableKeyname(ControlOption.Interact);
                        if (_validAngle)
                            _interactionPrompt.Show($"Dock [{control}]");
                        else
                            _interactionPrompt.Hide();
                    }
                }
                else
                {
                    // While docked, alignment is treated as valid so that InteractPressed can
                    // undock whatever the ship's heading.
                    _validAngle = true;
                }
            }
        }

        public void TriggerEntered(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                // Enter and exit are ignored while docked, so _inDockArea and the prompt stay as
                // they were during the docking sequence.
                if (_gameState.IsDocked.Value)
                    return;

                _inDockArea = true;
                DisplayPrompt();
            }
        }

        public void TriggeredExit(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                if (_gameState.IsDocked.Value)
                    return;

                _inDockArea = false;
                _interactionPrompt.Hide();
            }
        }

        private void DisplayPrompt()
        {
            string control = _playerInput.ReturnReadableKeyname(ControlOption.Interact);
            _interactionPrompt.Show($"Dock [{control}]");
        }

        public void InteractPressed()
        {
            // Interact is ignored during a sequence, while paused, when misaligned, and on the
            // victory screen. It is also ignored while a gamepad is active and the EventSystem has
            // a UI object selected, so a press meant for the UI does not dock.
            if (_inDockArea && !_inDockingSequence &&
                !_gameState.GamePaused.Value &&
                _validAngle && 
                !_gameState.InVictoryScreen &&
                !(_gameState.GamepadActive.Value && EventSystem.current.currentSelectedGameObject != null)
                )
            {
                if (_gameState.IsDocked.Value)
                {
                    Undock();
                }
                else
                {
                    Dock();
                }
            }
        }

        public void Dock()
        {
            // Does nothing while a locomotive change is in progress. Otherwise it hides the
            // prompt, marks the port discovered, and hands docking to the service.
            if (!DockingService.ChangingLocomotives())
            {
                _inDockingSequence = true;
                _interactionPrompt.Hide();
                Discovered();
                DockingService.DockPlayer(this, this.IsMajorPort);
            }
        }

        public void Undock()
        {
            if (DockingService.ChangingLocomotives()) { return; }

            _inDockingSequence = true;
            _interactionPrompt.Hide();

            DockingService.UndockPlayer(this, this.IsMajorPort);
        }

        public void FinishedDockingSequence()
        {
            _inDockingSequence = false;
            _interactionPrompt.ShowInteractionPromptUIObject();
            // Grants the first-time-port tutorial update only on the first completed dock at this
            // port. The flag is saved on the character per InstanceId.
            if (_gameState.IsDocked.Value && !_characterService.CurrentCharacter.TerrorDockAwards[InstanceId])
            {
                _characterService.CurrentCharacter.TerrorDockAwards[InstanceId] = true;
                _tutorialService.UpdateFirstTimePort();
            }

            if (_inDockArea)
            {
                string control = _playerInput.ReturnReadableKeyname(ControlOption.Interact);
                // With a gamepad active the Explore hint is the fixed label "LT". Otherwise it is
                // the bound key's readable name, giving for example "Undock [E]\nExplore [X]".
                string exploreControl = _gameState.GamepadActive.Value ? "LT" : _playerInput.ReturnReadableKeyname(ControlOption.Explore);
                _interactionPrompt.Show((_gameState.IsDocked.Value) ? $"Undock [{control}]\nExplore [{exploreControl}]" : $"Dock [{control}]");
            }
        }

        void OnDestroy()
        {
            // Ends the key subscription. The list is then replaced, so a later dispose pass has
            // nothing to repeat.
            _disposables.ForEach(x => x.Dispose());
            _disposables = new List<IDisposable>();
        }
        
        void OnDrawGizmos()
        {
            Gizmos.color = Color.yellow;

            var end1 = transform.position + (transform.up * 60);
            var end2 = transform.position - (transform.up * 60);
            
            var end4 = transform.position - (transform.right * 35);
            var end3 = transform.position + (transform.right * 35);

            Gizmos.DrawLine(end2, end1);
            Gizmos.DrawLine(end1, end3);
            Gizmos.DrawLine(end1, end4);
        }
    }
}
