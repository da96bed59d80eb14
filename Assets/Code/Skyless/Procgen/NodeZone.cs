/*
 * Marks a trigger area of a procedurally generated scene as a zone. Editor buttons collect the
 * path nodes and landmarks that lie inside its collider, and at runtime it tracks whether the
 * player is inside. Entering and leaving report the zone to the player's controller, and entering
 * may show a weighted ambient message. For Wonder and Horror zones, a charge counts down while the
 * player stays inside, the controller is told again when it runs out, and re-enabling the zone
 * refills it. Spawning goes to optional sibling spawn components: InitiateSpawning sets them up
 * and Spawn advances them.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Messages;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Procgen
{
    public class NodeZone : MonoBehaviour
    {
        [Inject] private readonly IOnScreenMessageService _onScreenMessageService;
        [Inject] private readonly IRandomUtility _randomUtility;
        [Inject] private readonly IUnityTime _unityTime;
        [Inject] private readonly ICharacterService _characterService;

        [Required] public NodeGraph NodeGraph;
        [Required] public SceneBehaviour SceneBehaviour;

        [Required]
        [InfoBox("The attached collider must be a trigger!", InfoMessageType.Warning, "IsTrigger")]
        public Collider2D Collider2D;

        [HideInInspector] public List<PathNode> Nodes;

        [Space]
        [TitleGroup("Entrance Messages")]
        public AmbientMessageHandler MessageReplacement;

        [Space]
        public ZoneTag[] Tags;

        private NodeZoneAgentSpawn agentSpawn;
        private NodeZoneDiscoverySpawn discoverySpawn;

        [TitleGroup("Terror")]
        public ETerrorEffect TerrorEffect;

        public float Charge = 30f;
        private float initalCharge;
        private bool _playerOn;
        private PlayerController _playerController;
        private TransientMessage transientMessage;

        /// <summary>
        /// Visibility condition for the InfoBox on Collider2D. It is true, and so shows the
        /// warning, only when a collider is assigned and it is not a trigger.
        /// </summary>
        private static bool IsTrigger(Collider2D collider)
        {
            if (collider == null)
            {
                return false;
            }

            return !collider.isTrigger;
        }

        [ButtonGroup("tools")]
        private void Setup()
        {
            SceneBehaviour = transform.GetComponentInParent<SceneBehaviour>();
            NodeGraph = SceneBehaviour.NodeGraph;
            Collider2D = GetComponent<Collider2D>();
        }

        public void Start()
        {
            agentSpawn = GetComponent<NodeZoneAgentSpawn>();
            discoverySpawn = GetComponent<NodeZoneDiscoverySpawn>();
        }

        /// <summary>
        /// The first enable stores the configured charge and every enable restores it, so a zone
        /// drained to 0 starts full again; with a Charge of 30, each re-enable resets it to 30. A
        /// configured charge of 0 is never stored, so Charge is simply read back each time.
        /// </summary>
        public void OnEnable()
        {
            if (initalCharge == 0f)
            {
                initalCharge = Charge;
            }

            Charge = initalCharge;
        }

        /// <summary>
        /// Looks the spawn components up again instead of relying on Start, so this works even when
        /// it is called before Start has run. Each component that is present is then forced through
        /// its setup.
        /// </summary>
        public void InitiateSpawning()
        {
            agentSpawn = GetComponent<NodeZoneAgentSpawn>();
            discoverySpawn = GetComponent<NodeZoneDiscoverySpawn>();

            if (agentSpawn != null)
            {
                agentSpawn.ForceSetupSpawn();
            }

            if (discoverySpawn != null)
            {
                discoverySpawn.ForceSetupSpawn();
            }
        }

        /// <summary>
        /// Advances whichever spawn components Start or InitiateSpawning cached. If neither has
        /// run, nothing is ticked.
        /// </summary>
        public void Spawn()
        {
            if (agentSpawn != null)
            {
                agentSpawn.Tick();
            }

            if (discoverySpawn != null)
            {
                discoverySpawn.Tick();
            }
        }

        [ButtonGroup("tools")]
        public void GetNodes()
        {
            Setup();
            if (Nodes == null)
            {
                Nodes = new List<PathNode>();
            }

            Nodes.Clear();
            if (NodeGraph != null && Collider2D != null)
            {
                foreach (PathNode node in NodeGraph.Nodes)
                {
                    if (Collider2D.OverlapPoint(node.GetPosition()))
                    {
                        Nodes.Add(node);
                    }
                }
            }
        }

        [ButtonGroup("tools")]
        private void SetLandmarks()
        {
            Setup();

            if (SceneBehaviour != null && Collider2D != null)
            {
                foreach (LandmarkBehaviour landmark in SceneBehaviour.GetComponentsInChildren<LandmarkBehaviour>())
                {
                    if (Collider2D.OverlapPoint(landmark.transform.position))
                    {
                        landmark.NodeZone = this;
                    }
                }
            }
        }

        /// <summary>
        /// While the zone is selected, draws a wire sphere of radius 50 at each collected node and
        /// skips null entries.
        /// </summary>
        public void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            if (Nodes != null)
            {
                foreach (PathNode node in Nodes)
                {
                    if (node != null)
                    {
                        Gizmos.DrawWireSphere(node.GetPosition(), 50f);
                    }
                }
            }
        }

        /// <summary>
        /// Records the player as inside and passes this zone to its controller. The controller
        /// reference is kept for Update.
        /// </summary>
        public void OnTriggerEnter2D(Collider2D other)
        {
            if (TagHelpers.HasTag(other, TagName.Player))
            {
                _playerOn = true;
                _playerController = other.GetComponentInParent<PlayerController>();
                _playerController.UpdateNodeZone(this);
                // A message that is no longer active is forgotten so a new one can be shown. While
                // one is still showing, entering again shows nothing new.
                if (transientMessage != null && !transientMessage.isActiveAndEnabled)
                {
                    transientMessage = null;
                }

                if (transientMessage == null && MessageReplacement != null && MessageReplacement.MessageCollection != null && MessageReplacement.MessageCollection.Count > 0)
                {
                    var data = MessageReplacement.ReturnWeightedMessage(_randomUtility, _characterService);
                    // A pick with no lines, or whose first line is empty, shows nothing.
                    if (data.Messages.Count == 0 || string.IsNullOrEmpty(data.Messages[0]))
                    {
                        return;
                    }

                    transientMessage = _onScreenMessageService.Display(data.Messages, data.HideDate);
                }
            }
        }

        /// <summary>
        /// Clears the inside flag, which stops the charge from draining, and passes this zone to
        /// the controller with the extra flag set to true.
        /// </summary>
        public void OnTriggerExit2D(Collider2D other)
        {
            if (TagHelpers.HasTag(other, TagName.Player))
            {
                _playerOn = false;
                other.GetComponentInParent<PlayerController>().UpdateNodeZone(this, true);
            }
        }

        public void Update()
        {
            // Only Wonder and Horror zones drain their charge.
            if (TerrorEffect == ETerrorEffect.None || TerrorEffect == ETerrorEffect.Port)
            {
                return;
            }

            // Charge falls by frame time while the player is inside. When it reaches zero it is
            // clamped to 0 and the zone is passed to the controller once more, and the Charge > 0
            // test stops any further drain. For example, a charge of 30 at 60 frames per second
            // runs out after about 1800 frames.
            if (_playerOn && Charge > 0)
            {
                Charge -= _unityTime.DeltaTime();
                if (Charge <= 0f)
                {
                    Charge = 0f;
                    _playerController.UpdateNodeZone(this);
                }
            }
        }

        /// <summary>
        /// The kind of effect a zone has. None and Port zones leave their charge untouched.
        /// </summary>
        public enum ETerrorEffect
        {
            None,
            Wonder,
            Port,
            Horror
        }
    }
}
