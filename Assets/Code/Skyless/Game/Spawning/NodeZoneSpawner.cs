/*
 * Repeatedly fills the NodeZone on the same GameObject with one randomly chosen spawn group, but
 * only after everything it spawned earlier is gone. OnEnable subscribes Tick to the time service.
 * Tick removes destroyed objects, rolls the spawn chance, picks a weighted eligible group and
 * passes the zone's nodes to SpawnAgents. SpawnAgents puts each prefab on a shuffled node that
 * passes CheckPosition, using the abstract SpawnObject or SpawnAgentObject that subclasses supply.
 * Transient groups also get a timer that keeps calling TryDespawn until the group is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;
using Sirenix.OdinInspector;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Procgen;
using Skyless.Assets.Code.Skyless.UI.AvatarGeneration;
using Skyless.Assets.Code.Skyless.Utilities.ExtensionMethods;
using Skyless.Assets.Code.Skyless.Utilities.Randomisation;
using UniRx;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public abstract partial class NodeZoneSpawner : MonoBehaviour
    {
        /// <summary>
        /// Sets how many time-service ticks each transient group's despawn timer buffers, so
        /// TryDespawn runs once per this many ticks.
        /// </summary>
        public const int SPAWN_GROUP_DESPAWN_CHECK_SECONDS = 60;
        
        /// <summary>
        /// The number of ticks between Tick calls, used as the Buffer size in OnEnable.
        /// </summary>
        [InfoBox("If period is set to -1 then the default value in the configuration will be used instead",
            InfoMessageType.Info)]
        public int period = -1;

        public List<SpawnGroup> SpawnGroups;

        [Inject] protected IRandomUtility _randomUtility;
        [Inject] protected ITime _time;
        [Inject] private ICharacterService _characterService;
        [Inject] private DiContainer _diContainer;
        [Inject] private AgentRoot _agentRoot;
        [Inject] protected IAgentService _agentService;
        [Inject] protected IConfiguration _configuration;
        [Inject] private ILocomotiveService _player;

        protected SceneBehaviour sceneBehaviour;
        private NodeZone nodeZone;
        /// <summary>
        /// Local percentage chance of spawning on a Tick; it is multiplied by the configuration's
        /// GlobalSpawnRate.
        /// </summary>
        [Range(0, 100)] public int SpawnRate = 100;
        /// <summary>
        /// Holds everything this spawner created; a new group spawns only once this list is empty.
        /// </summary>
        protected List<GameObject> spawnedObjects = new List<GameObject>();
        private IDisposable observable;

        protected abstract GameObject SpawnObject(GameObject toSpawn, Vector3 pos);
        protected abstract TransientAgentData SpawnAgentObject(GameObject toSpawn, Vector3 pos);

        private void Start()
        {
            if (spawnedObjects == null)
            {
                spawnedObjects = new List<GameObject>();
            }

            nodeZone = gameObject.GetComponent<NodeZone>();
            sceneBehaviour = gameObject.GetComponentInParent<SceneBehaviour>();
        }

        private void OnEnable()
        {
            // Unity calls OnEnable before Start, so on the first enable nodeZone is still unset
            // and this Tick does nothing; later re-enables use the zone cached earlier.
            Tick();
            
            nodeZone = gameObject.GetComponent<NodeZone>();
            sceneBehaviour = gameObject.GetComponentInParent<SceneBehaviour>();
            // Buffer(n) emits a batch every n ticks, so Tick runs once per period ticks, or once
            // per DefaultSpawnPeriod ticks when period is -1.
            observable = _time.WhenTicks.Buffer((period == -1) ? _configuration.DefaultSpawnPeriod : period)
                .Subscribe(x => { Tick(); });
        }

        public void OnDisable()
        {
            // Ends the periodic Tick subscription created in OnEnable.
            observable.Dispose();
        }

        /// <summary>
        /// Runs setup and a Tick at once, without waiting for Start or the timer.
        /// </summary>
        public void ForceSetupSpawn()
        {
            if (spawnedObjects == null)
            {
                spawnedObjects = new List<GameObject>();
            }

            nodeZone = gameObject.GetComponent<NodeZone>();
            sceneBehaviour = gameObject.GetComponentInParent<SceneBehaviour>();
            Tick();
        }

        private void Update()
        {
        }

        public void Tick()
        {
            if (nodeZone != null)
            {
                var deadAgents = new List<GameObject>();
                foreach (var i in spawnedObjects)
                {
                    // Unity makes Equals(null) true for destroyed objects, so this catches agents
                    // killed or despawned since the last Tick.
                    if (i.Equals(null))
                    {
                        deadAgents.Add(i);
                    }
                }
                // Removal happens in a second pass because the list cannot change while foreach is
                // enumerating it.
                foreach (var i in deadAgents)
                {
                    spawnedObjects.Remove(i);
                }
                
                // Only one group is alive at a time: nothing spawns until every earlier object is
                // gone.
                if (spawnedObjects.Count == 0)
                {
                    // The roll is compared with the local rate times the global rate, so lowering
                    // either one lowers the chance; with SpawnRate at 100, only GlobalSpawnRate
                    // limits it.
                    var doSpawn = _randomUtility.RandomPercent().ToPercent() <=
                                  SpawnRate.ToPercent() * _configuration.GlobalSpawnRate.ToPercent();
                    if (doSpawn)
                    {
                        var spawnGroup = GetSpawngroup();
                        if (spawnGroup != null)
                        {
                            SpawnAgents(spawnGroup, nodeZone.Nodes);
                        }
                    }
                }

                CleanUp();
            }
        }

        /// <summary>
        /// Rejects every position while there is no player transform. Otherwise it accepts only
        /// positions farther than SpawnDistance from the player. Subclasses add their own tests on
        /// top.
        /// </summary>
        public virtual bool CheckPosition(Vector3 pos, GameObject toSpawn)
        {
            if(_player.PlayerTransform == null) return false;
            
            bool doSpawn = true;
            doSpawn = Vector3.Distance(_player.PlayerTransform.position, pos) >
                      _configuration.SpawnDistance;
            return doSpawn;
        }

        /// <summary>
        /// Keeps the groups whose quality requirements the current character meets. If any of them
        /// is Dominant, the non-dominant ones are dropped. The rest are picked by weighted random
        /// choice on Weighting; for example, eligible A, B (Dominant) and C (Dominant) leave only B
        /// and C in the draw.
        /// </summary>
        private SpawnGroup GetSpawngroup()
        {
            IEnumerable<SpawnGroup> eligibleGroups =
                SpawnGroups.Where(x => x.OpenFor(_characterService.CurrentCharacter)).ToList();
            if (eligibleGroups.Any(x => x.Dominant))
            {
                eligibleGroups = eligibleGroups.Where(x => x.Dominant).ToList();
            }
            var weights = eligibleGroups.Select(x => new Weighted<SpawnGroup>(x.Weighting, x));
            return _randomUtility.GetByRandomWeighted(weights.Cast<IWeighted<SpawnGroup>>());
        }

        protected void CleanUp()
        {
            // Walks backwards so that RemoveAt does not shift elements that have not been visited
            // yet.
            for (var i = spawnedObjects.Count - 1; i >= 0; i--)
            {
                if (spawnedObjects[i] == null)
                {
                    spawnedObjects.RemoveAt(i);
                }
            }
        }

        [Serializable]
        public partial class SpawnGroup : IRequiresQualities, IWeighted<SpawnGroup>
        {
            /// <summary>
            /// Relative weight used by GetSpawngroup; the inspector limits it to 1–50.
            /// </summary>
            [Range(1, 50)] public int Weighting = 1;
            public List<GameObject> ToSpawn;
            public List<EditableQualityRequirement> QualitiesRequired;
            /// <summary>
            /// Transient groups spawn through SpawnAgentObject and can be removed by TryDespawn.
            /// </summary>
            public bool Transient;
            /// <summary>
            /// When any eligible group is Dominant, only Dominant groups can be picked.
            /// </summary>
            public bool Dominant;

            /// <summary>
            /// The editable requirements are converted again each time this property is read.
            /// </summary>
            IEnumerable<BaseQRequirement> IRequiresQualities.QualitiesRequired => QualitiesRequired.Select(x => x.AsQRequirement());

            public bool OpenFor(IPossessesQualities c)
            {
                return ((IRequiresQualities) this).QualitiesRequired.OpenFor(c);
            }

            int IWeighted<SpawnGroup>.Weight => Weighting;
            SpawnGroup IWeighted<SpawnGroup>.Item => this;
        }

        /// <summary>
        /// Removes a transient group only when the current character no longer meets its
        /// requirements and no agent's motor is within AgentDisCheck of the player, measured in 2D.
        /// Otherwise it leaves everything in place, and the timer tries again later.
        /// </summary>
        public void TryDespawn(SceneBehaviour sceneBehaviour, SpawnGroup spawnGroup, List<TransientAgentData> objects)
        {
            if (!spawnGroup.OpenFor(_characterService.CurrentCharacter))
            {
                // Drops null or destroyed entries, and those whose motor was destroyed, before the
                // distance test reads their positions.
                objects.RemoveAll(x => x == null || x.Equals(null));
                objects.RemoveAll(x => x.MotorObj == null || x.MotorObj.Equals(null));

                if (objects.Count <= 0)
                {
                    return;
                }
                
                if (objects.Any(x=> Vector2.Distance(_player.PlayerTransform.position, x.MotorObj.transform.position) < _configuration.AgentDisCheck))
                {
                    return;
                }

                foreach (var i in objects)
                {
                    Destroy(i.RootObj);
                }

                // Emptying the list is the signal the group timer in SpawnAgents checks before it
                // disposes itself.
                objects.Clear();
            }
        }

        protected void SpawnAgents(SpawnGroup spawnGroup, IList<PathNode> emptyNodes)
        {
            var groupsSpawnedObjs = new List<TransientAgentData>();
            // The nodes are shuffled once per group, and index i is shared by all prefabs, so each
            // node is tried at most once for the whole group. For example, if the first prefab is
            // placed on the second node tried, the next prefab starts at the third.
            emptyNodes = emptyNodes.OrderByRandom().ToList();
            var i = 0;
            var fails = 0;
            foreach (var obj in spawnGroup.ToSpawn)
            {
                var attempts = 0;

                var found = false;
                while (!found && (i < emptyNodes.Count) && attempts < _configuration.SpawnPlacementAttempts)
                {
                    var pos = emptyNodes[i].GetPosition();
                    if (CheckPosition(pos, obj))
                    {
                        if (spawnGroup.Transient)
                        {
                            var tObj = SpawnAgentObject(obj, pos);
                            // Only agents with a live motor join groupsSpawnedObjs for despawn
                            // checks, but the root object is tracked in spawnedObjects either way.
                            if (tObj.MotorObj != null && !tObj.MotorObj.Equals(null))
                            {
                                groupsSpawnedObjs.Add(tObj);
                            }

                            spawnedObjects.Add(tObj.RootObj);
                        }
                        else
                        {
                            spawnedObjects.Add(SpawnObject(obj, pos));
                        }

                        found = true;
                    }

                    i++;
                    attempts++;
                }

                if (!found)
                {
                    Debug.Log($"Failed to spawn {obj.name}");
                    fails++;
                }
            }

            // Only transient groups that produced a live agent and sit under a SceneBehaviour get
            // a despawn timer.
            if (spawnGroup.Transient && groupsSpawnedObjs.Count > 0 && sceneBehaviour != null)
            {
                IDisposable groupTimer = null;
                // Each batch of ticks retries TryDespawn, and the timer disposes itself once the
                // group list is empty; the handle is also stored on the SceneBehaviour.
                groupTimer = _time.WhenTicks.Buffer(SPAWN_GROUP_DESPAWN_CHECK_SECONDS)
                    .Subscribe(x =>
                    {
                        TryDespawn(sceneBehaviour, spawnGroup, groupsSpawnedObjs);
                        if (groupsSpawnedObjs.Count <= 0 && groupTimer != null)
                        {
                            groupTimer.Dispose();
                        }
                    });
                sceneBehaviour.Timer = groupTimer;
            }

            if (fails > 0)
            {
                Debug.Log($"{gameObject.name} Failed {fails}/{spawnGroup.ToSpawn.Count} Spawns ({gameObject.scene.name})");
            }
        }
    }
}
