/*
 * Acts as the root component of a loaded world scene. Editor buttons collect its NodeZones and
 * landmarks, and it validates its SceneData. At runtime SceneDataHandover receives the saved scene
 * record. If the character is still awaiting placement, it spawns the locomotive at the saved
 * current port and starts the UI, storylets, chart and spawning. DelayedStart then positions
 * parallax layers, registers the node graph and syncs each landmark's discovery state with the
 * saved record. Editor gizmos preview the chart image and the ring or segment outline from
 * GeographyConstants.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Utilities;
using Zenject;
using Skyless.Assets.Code.Skyless.Procgen;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    [RequireComponent(typeof(SceneContext))]
    [DisallowMultipleComponent]
    public class SceneBehaviour : MonoBehaviour
    {
        [Inject] private IPlaytestService _playtestService;
        [Inject] private IConfiguration _configuration;
        [Inject] private MetaNodeGraph _metaNodeGraph;
        [Inject] private ILocomotiveService _locomotiveService;
        [Inject] private ICharacterService _characterService;
        [Inject] private IChartController _chartController;
        [Inject] private IOnScreenMessageService _onScreenMessageService;
        [Inject] private IStoryletController _storyletController;
        [Inject] private IFooterController _footerController;

        /// <summary>
        /// The inspector warns when the SceneData's SceneName differs from the active scene's name.
        /// </summary>
        [InlineEditor]
        [Required]
        [ValidateInput("DataMatchesSceneName", "The Scene name in the SceneData needs to match the name of this scene!", InfoMessageType.Warning)]
        public SceneData ScenesData;

        [HideInInspector]
        public SkylessScene SkylessScene;

        /// <summary>
        /// HasDuplicates is evaluated by the inspector to show this warning when two entries share
        /// an InstanceId.
        /// </summary>
        [InfoBox("Contains duplicate entries of the same landmark!", InfoMessageType.Warning, "HasDuplicates")]
        public LandmarkBehaviour[] Landmarks;

        public List<NodeZone> NodeZones;

        [Required] public NodeGraph NodeGraph;

        /// <summary>
        /// Used as a layer name, and the root object is moved onto that layer in Awake.
        /// </summary>
        const string LATER_NAME = "SceneRootObject";

        /// <summary>
        /// False while DelayedStart is running and true once landmark setup has completed.
        /// </summary>
        [HideInInspector] public bool FinishedStartup = false;

        private CircleCollider2D _circleCollider2D;

        public System.IDisposable Timer { get; set; }

        public int SpawnRate { get; set; }

        public List<string> Tags{ get; set; }

        [ButtonGroup("functions")]
        public void GetNodeZones()
        {
            NodeZones.Clear();
            foreach (var zone in GetComponentsInChildren<NodeZone>())
            {
                NodeZones.Add(zone);
            }
        }

        [ButtonGroup("functions")]
        public void GetLandmarks()
        {
            // Replaces the array with every LandmarkBehaviour found under this object, so entries
            // added by hand that are not children are dropped.
            List<LandmarkBehaviour> list = Landmarks.ToList();
            list.Clear();

            list.AddRange(GetComponentsInChildren<LandmarkBehaviour>());
            Landmarks = list.ToArray();
        }

        /// <summary>
        /// Toggled by the ShowChart and HideChart buttons. Only one of the two buttons is visible
        /// at a time, and OnDrawGizmos draws the chart image only while this is set.
        /// </summary>
        private bool _previewChartImage = false;
        private bool _notPreviewImage { get { return !_previewChartImage; } }

        [ButtonGroup("functions"), ShowIf("_notPreviewImage", true)]
        private void ShowChart()
        {
            _previewChartImage = true;
        }

        [ButtonGroup("functions"), ShowIf("_previewChartImage", true)]
        private void HideChart()
        {
            _previewChartImage = false;
        }
        
        [ButtonGroup("functions")]
        public void SetupStagger()
        {
            // Gathers every NodeZone and ParticleSystem object below the root, then measures the
            // diagonal of the box that contains all their positions.
            staggerEnableObjects = new List<GameObject>();

            staggerEnableObjects.AddRange(GetComponentsInChildren<NodeZone>().Select(x => x.gameObject));
            staggerEnableObjects.AddRange(GetComponentsInChildren<ParticleSystem>().Select(x => x.gameObject));

            // The box starts as a zero-size point at the first object and grows to enclose each
            // position in turn.
            Bounds bounds = new Bounds();
            bounds.center = staggerEnableObjects[0].transform.position;
            bounds.size = Vector3.zero;

            foreach (GameObject child in staggerEnableObjects)
            {
                bounds.Encapsulate(child.transform.position);
                Debug.DrawLine(bounds.min, bounds.max, Color.cyan, 1);
            }

            // For objects at (0,0,0), (30,0,0) and (0,40,0), the box runs from (0,0,0) to
            // (30,40,0), giving a distance of 50.
            staggerMaxDistance = Vector3.Distance(bounds.min, bounds.max);
        }

        private static bool HasDuplicates(LandmarkBehaviour[] landmarks)
        {
            // Grouping by InstanceId gives fewer groups than entries only when an id repeats. For
            // example, ids A, A, B give 2 groups against 3 entries, so the result is true.
            List<List<LandmarkBehaviour>> duplicates = landmarks.GroupBy(x => x.InstanceId).Select(y => y.ToList()).ToList();
            return duplicates.Count < landmarks.Length;
        }

        private static bool DataMatchesSceneName(SceneData data)
        {
            // A missing SceneData counts as a mismatch, so the inspector warning shows.
            if(data == null)
                return false;
            return data.SceneName == SceneManager.GetActiveScene().name;
        }

        public void Awake()
        {
            gameObject.layer = LayerMask.NameToLayer(SceneBehaviour.LATER_NAME);
        }

        public void SceneDataHandover(SkylessScene scene)
        {
            SkylessScene = scene;

            // Placement happens only on the scene where the character is still awaiting it. If no
            // landmark matches CurrentPortId, nothing is spawned.
            if (_characterService.CurrentCharacter.PlayerAwaitingPlacement)
            {
                LandmarkBehaviour _currentPort = Landmarks.FirstOrDefault(x => x.InstanceId == _characterService.CurrentCharacter.GeneratedWorld.CurrentPortId);
                
                if (_currentPort != null)
                {
                    _locomotiveService.CreateLocomotive(_currentPort.transform.position, _currentPort.transform.eulerAngles.z);
                    _footerController.DisplayFooter();
                    _storyletController.CheckForStartingEvent();
                    _chartController.Initialise();
                    // Flags the port so that its next trigger contact with the new locomotive
                    // docks it automatically.
                    _currentPort.StartingDock();

                    NodeZones.ForEach(x => x.InitiateSpawning());
                }
            }
            
            // Runs whether or not placement happened, so landmark setup follows each handover.
            DelayedStart();
        }

        /// <summary>
        /// Polls once per frame until the character is placed, then runs DelayedStart.
        /// </summary>
        private IEnumerator WaitForPlayerInstantiation()
        {
            while (_characterService.CurrentCharacter.PlayerAwaitingPlacement)
            {
                yield return null;
            }

            DelayedStart();
        }

        public void SetupLandmarks()
        {
            Landmarks.ForEach(x => CheckForLandmarkOnCharacter(x));
        }

        public LandmarkBehaviour GetLandmarkBehaviour(string id)
        {
            var landmark = Landmarks.FirstOrDefault(x => x.InstanceId == id);
            
            return landmark;
        }

        public void CheckForLandmarkOnCharacter(LandmarkBehaviour landMark)
        {
            // Restores discovery from a saved record when one exists, or adds a new record for the
            // landmark. Either way, later discoveries are written back through
            // SaveLandmarkToCharacter.
            var c = SkylessScene.Landmarks.FirstOrDefault(x => x.InstanceId == landMark.InstanceId);

            if (c != null)
            {
                landMark.SetDiscoveryOnSceneLoad(c.IsDiscovered);

                landMark.IsDiscovered.Where(x => x == true).Subscribe(_ => SaveLandmarkToCharacter(landMark));
            }
            else
            {
                SkylessScene.Landmarks.Add(new Landmark(landMark));
                landMark.IsDiscovered.Where(x => x == true).Subscribe(_ => SaveLandmarkToCharacter(landMark));
            }
        }

        public void SaveLandmarkToCharacter(LandmarkBehaviour landmarkBehaviour)
        {
            // Updates the saved record's flag, or adds a record if the landmark has none yet.
            var c = SkylessScene.Landmarks.FirstOrDefault(x => x.InstanceId == landmarkBehaviour.InstanceId);

            if (c == null)
                SkylessScene.Landmarks.Add(new Landmark(landmarkBehaviour));
            else
                c.IsDiscovered = landmarkBehaviour.IsDiscovered.Value;
        }

        void Start()
        {
            if(_playtestService.Playtesting())
                _playtestService.InitialisePlaytesting(this);
        }

        public void DelayedStart()
        {
            // Cleared first so that code checking FinishedStartup does not treat a re-run as
            // complete until the landmarks are synced.
            FinishedStartup = false;

            GetComponentsInChildren<ParallaxLayer>().ForEach(x => x.InitPosition());
            
            if (NodeGraph != null)
                _metaNodeGraph.RegisterSceneNodeGraph(this);

            // Landmark sync needs the saved record, so it is skipped until SceneDataHandover has
            // supplied one.
            if (SkylessScene != null)
                SetupLandmarks();

            FinishedStartup = true;

            if(_playtestService.Playtesting())
                _playtestService.SetAmbientColour();
        }
        
        public void UnloadScene()
        {
            SceneManager.UnloadSceneAsync(this.gameObject.scene);
        }

        void OnDrawGizmos()
        {
            DrawStartPosition();

            if(ScenesData != null && _previewChartImage && ScenesData.ChartImage != null)
            {
                // Each chart pixel covers 20 world units. The image is centred on x = 0, with its
                // top edge at the ring radius, and the negative height extends it downward. A 64 ×
                // 32 texture spans x from −640 to 640 and 640 units below the ring radius.
                float scale = 20f;

                Texture2D texture2D = ScenesData.ChartImage;

                float xPos = -(texture2D.width * scale) / 2;
                float yPos = GeographyConstants.GetRingRadius(ScenesData.Region, ScenesData.RingNumber);
                
                Rect rect = new Rect(xPos, yPos, texture2D.width * 20, -(texture2D.height * scale));

                Gizmos.DrawGUITexture(rect, texture2D);
            }

            DisplaySegmentGuides();
        }
        
        private void DisplaySegmentGuides()
        {
            float radius = GeographyConstants.GetRingRadius(ScenesData.Region, ScenesData.RingNumber);

            // Ring 0 is drawn as a full circle. Any other ring is drawn as a band between the
            // previous ring's radius and this one, spanning the region's segment arc.
            if (ScenesData.RingNumber == 0)
                GizmoHelper.DrawCircleGizmo(this.transform, radius, Color.red);
            else
            {
                float arc = GeographyConstants.GetSegmentArc(ScenesData.Region, ScenesData.RingNumber);
                float previousRadius = GeographyConstants.GetRingRadius(ScenesData.Region, ScenesData.RingNumber - 1);

                GizmoHelper.DrawSegmentGizmo(this.transform, previousRadius, radius, arc);
            }
        }

        private void DrawStartPosition()
        {
            Gizmos.DrawIcon(StartPosition, $"Player Ship.png", false);
        }

        bool HasNoData()
        {
           return ScenesData == null; 
        }

        public Vector3 StartPosition;

        public List<GameObject> staggerEnableObjects;
        public float staggerMaxDistance;
    }

    [Serializable]
    public class ObjectStagger
    {
        public GameObject gameObject;
        public float staggerTime;

        public ObjectStagger(GameObject go, float stagger)
        {
            gameObject = go;
            staggerTime = stagger;
        }
    }
}
