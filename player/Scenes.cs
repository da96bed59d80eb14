using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Skyless.Assets.Code.Skyless.AI;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.Game.Spawning;
using Skyless.Assets.Code.Skyless.Procgen;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using Object = UnityEngine.Object;

namespace Skyless.Player
{
    // What each scene that the game loads by name holds, as its Unity scene file would: objects, their components and
    // serialized fields. Components are named by type, as the region data names a landmark's behaviour; a name that no
    // game component has (a landmark type with no behaviour) is reported on stderr and skipped. As Unity's serializer leaves
    // them, a component's null serialized fields hold "" / empty collections, a child object named after the field (for
    // GameObject and component fields) or a new instance (ScriptableObject fields).
    public static class Scenes
    {
        private static readonly Assembly Game = Assembly.Load("Assembly-CSharp");
        private static readonly Assembly Engine = typeof(Object).Assembly;

        public static void Register()
        {
            EngineLoop.RegisterScene("Title Screen", () =>
            {
                Add(new GameObject("Startup"), "Startup", "UISceneName", "UI");
                Add(new GameObject("Title Screen"), "TitleScreen");
            });
            EngineLoop.RegisterScene("UI", () =>
            {
                var ui = new GameObject("UI");
                Add(ui, "MasterInstaller", "Music", Asset("Audio/Music Tracks"), "SFX", Asset("Audio/SFX List"), "Snapshots", Asset("Audio/Snapshot List"));
                ui.AddComponent<SceneContext>();
                new GameObject("EventSystem").AddComponent<EventSystem>();
            });
            EngineLoop.RegisterScene("Init Game", () =>
            {
                var init = new GameObject("Init Game");
                init.AddComponent<SceneContext>();
                Add(init, "InitGame");
            });
            EngineLoop.RegisterScene("CharacterCreation", () => new GameObject("Character Creation Backdrop"));
            RegisterRegions();
        }

        // The region scenes: each SceneData that the shipped Configuration's regions name, with its landmarks as recorded.
        private static void RegisterRegions()
        {
            Type configurationType = Find("Configuration");
            object configuration = Resources.Load("Configuration/Skyless Configuration", configurationType);
            foreach (object region in (IEnumerable)Get(configuration, "BaseGameRegions") ?? new object[0])
            {
                var sceneDatas = new List<object> { Get(region, "CenterSceneData") };
                sceneDatas.AddRange(((IEnumerable)Get(region, "InnerSceneData") ?? new object[0]).Cast<object>());
                sceneDatas.AddRange(((IEnumerable)Get(region, "OuterSceneData") ?? new object[0]).Cast<object>());
                foreach (object sceneData in sceneDatas.Where(s => s != null && !string.IsNullOrEmpty((string)Get(s, "SceneName"))))
                {
                    EngineLoop.RegisterScene((string)Get(sceneData, "SceneName"), () => BuildRegionScene(sceneData));
                }
                string skybox = (string)Get(region, "SkyboxScene");
                if (!string.IsNullOrEmpty(skybox)) EngineLoop.RegisterScene(skybox, () => Add(new GameObject("Skybox"), "SkyboxSceneBehaviour"));
                string tutorial = (string)Get(region, "TutorialScene");
                if (!string.IsNullOrEmpty(tutorial)) EngineLoop.RegisterScene(tutorial, () => BuildTutorialScene(tutorial));
            }
        }

        // What a port object holds beyond its LandmarkData (set in the scene file): the areas of its index and its bazaar's tags.
        private static readonly Dictionary<string, object[]> PortFields = new Dictionary<string, object[]>
        {
            { "8576ef12-9e4d-4f30-8116-db5eb80f9543", new object[] { "ListofAreas", new List<int> { 109100 }, "BazaarItemTags", "newwinchester" } },
            { "08344c37-50ae-4d68-8c23-8f75e26a3f09", new object[] { "ListofAreas", new List<int> { 109160 }, "BazaarItemTags", "lampwickhalt" } }
        };

        // What a discovery object holds beyond its LandmarkData: the storylet it opens, and no harvest animation.
        private static readonly Dictionary<string, object[]> DiscoveryFields = new Dictionary<string, object[]>
        {
            { "3f1c2a9e-5b7d-4e21-9a0c-6d2e8b4f1a07", new object[] { "StoryletId", 314000, "AnimationManager", null, "PreContentEffects", Effects(4100, 1) } },
            { "c7a1e3f0-2b4d-4e6a-9c8b-1d3f5a7e9b20", new object[] { "StoryletId", 314010, "Persists", true, "PreContentEffects", Effects(4100, 1) } },
            { "c7a1e3f0-2b4d-4e6a-9c8b-1d3f5a7e9b21", new object[] { "StoryletId", 314020, "Persists", true, "PreContentEffects", Effects(4100, 1) } }
        };

        // A list of EditableQualityRequirement (quality at level), as a discovery's pre-content effects hold them.
        private static Func<Type, object> Effects(int qualityId, int level)
        {
            return type =>
            {
                var list = (IList)Activator.CreateInstance(type);
                list.Add(Activator.CreateInstance(type.GetGenericArguments()[0], qualityId, level, level));
                return list;
            };
        }

        private static void BuildRegionScene(object sceneData)
        {
            var root = new GameObject((string)Get(sceneData, "SceneName"));
            root.AddComponent<SceneContext>();
            var landmarks = new List<Component>();
            foreach (object data in (IEnumerable)Get(sceneData, "LandmarkDatas") ?? new object[0])
            {
                string type = Get(data, "Type").ToString();
                var go = new GameObject((string)Get(data, "Name"));
                go.transform.SetParent(root.transform, false);
                go.transform.position = (Vector2)Get(data, "LocalPosition");
                Component landmark = Add(go, type == "Label" ? "LabelBehavior" : type + "Behaviour",
                    "LandmarkName", Get(data, "Name"), "LandmarkDescription", Get(data, "Description"), "InstanceId", Get(data, "ID"), "IconType", Get(data, "IconType"));
                if (landmark == null) continue;
                if (type == "Port")
                {
                    Set(landmark, "ExportQualityId", Get(data, "ExportQualityId"), "SettingId", Get(data, "SettingId"), "IsMajorPort", Get(data, "MajorPort"));
                    object[] portFields;
                    if (PortFields.TryGetValue((string)Get(data, "ID"), out portFields)) Set(landmark, portFields);
                    go.AddComponent<BoxCollider2D>().isTrigger = true;
                    go.GetComponent<BoxCollider2D>().size = new Vector2(300f, 300f);
                }
                if (type == "Discovery") Set(landmark, "WarpGateTo", Get(data, "WarpTo") ?? "");
                object[] discoveryFields;
                if (DiscoveryFields.TryGetValue((string)Get(data, "ID"), out discoveryFields)) Set(landmark, discoveryFields);
                if (type == "Discovery" && !string.IsNullOrEmpty((string)Get(data, "WarpTo"))) Set(landmark, "AnimationManager", Gate(go));
                if (type == "Label") Set(landmark, "LType", Get(data, "LabelType"));
                if (type == "Discovery" || type == "Label") go.AddComponent<CircleCollider2D>().isTrigger = true;
                if (type == "Discovery" || type == "Label") go.GetComponent<CircleCollider2D>().radius = 50f;
                landmarks.Add(landmark);
            }
            Component behaviour = Add(root, "SceneBehaviour", "ScenesData", sceneData);
            if (behaviour == null) return;
            FieldInfo field = behaviour.GetType().GetField("Landmarks");
            Array array = Array.CreateInstance(field.FieldType.GetElementType(), landmarks.Count);
            for (int i = 0; i < landmarks.Count; i++) array.SetValue(landmarks[i], i);
            field.SetValue(behaviour, array);
            BuildNodeGraph((SceneBehaviour)behaviour);
            BuildNodeZones((SceneBehaviour)behaviour);
        }

        // A region scene's NodeGraph as the AI tools bake it: a centre scene's graph is a grid of nodes, each joined to its eight
        // neighbours, over its ring's disc, split by the graph's BSPTree into leaves; the other scenes' graphs hold no nodes.
        private const float NodeSpacing = 500f;

        private static void BuildNodeGraph(SceneBehaviour scene)
        {
            NodeGraph graph = scene.NodeGraph;
            float radius = scene.ScenesData.RingNumber == 0 ? GeographyConstants.GetRingRadius(scene.ScenesData.Region, 0) : 0f;
            int cells = (int)(radius / NodeSpacing);
            var index = new Dictionary<(int, int), int>();
            for (int x = -cells; x <= cells; x++)
            {
                for (int y = -cells; y <= cells; y++)
                {
                    var position = new Vector3(x, y) * NodeSpacing;
                    if (position.magnitude > radius || radius == 0f) continue;
                    index[(x, y)] = graph.Nodes.Count;
                    graph.Nodes.Add(new PathNode { Position = position, ConnectedNodes = new List<int>(), Parent = graph, Index = graph.Nodes.Count });
                }
            }
            foreach (KeyValuePair<(int, int), int> cell in index)
            {
                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dy = -1; dy <= 1; dy++)
                    {
                        int neighbour;
                        if ((dx != 0 || dy != 0) && index.TryGetValue((cell.Key.Item1 + dx, cell.Key.Item2 + dy), out neighbour)) graph.Nodes[cell.Value].ConnectedNodes.Add(neighbour);
                    }
                }
            }
            var tree = graph.gameObject.AddComponent<BSPTree>();
            tree.BSPDepth = 6;
            var root = graph.gameObject.AddComponent<BSPLeaf>();
            root.Nodes = Enumerable.Range(0, graph.Nodes.Count).ToList();
            root.BoundingRectangle = new Bounds(Vector3.zero, new Vector3(2f * radius + NodeSpacing, 2f * radius + NodeSpacing));
            // A node keeps the position it is first asked for, and the scene is placed in the world only once loaded: Split reads copies.
            tree.Split(root, true, graph.Nodes.Select(n => new PathNode { Position = n.Position }).ToList());
        }

        // The NodeZones a region scene holds (their tags are its SceneData's NodeZoneDatas, in order): the centre and size of the
        // zone's trigger box, the agent prefab its one spawn group sends to the graph's nodes in it (none: no spawner), the
        // qualities that group requires (In Tutorial at 0: none in the tutorial), the zone's seconds between spawns, and its
        // TerrorEffect (the corsair's waters: None; the Horror west of New Winchester, where terror rises faster).
        private static readonly Dictionary<string, object[][]> NodeZones = new Dictionary<string, object[][]>
        {
            { "The Reach Centre", new[] { new object[] { new Vector2(4500f, -2000f), new Vector2(1000f, 1000f), "Prefabs/Agents/Corsair",
                new List<EditableQualityRequirement> { new EditableQualityRequirement(1048, null, 0) }, 10, "None" },
                new object[] { new Vector2(-1500f, -1500f), new Vector2(1000f, 1000f), null, null, 0, "Horror" } } }
        };

        private static void BuildNodeZones(SceneBehaviour scene)
        {
            object[][] zones;
            if (!NodeZones.TryGetValue(scene.ScenesData.SceneName, out zones)) return;
            for (int i = 0; i < zones.Length; i++)
            {
                // On the Ignore Raycast layer, as trigger volumes are: no obstacle to spawn checks and steering casts.
                var go = new GameObject("NodeZone") { layer = 2 };
                go.transform.SetParent(scene.transform, false);
                go.transform.position = (Vector2)zones[i][0];
                var box = go.AddComponent<BoxCollider2D>();
                box.isTrigger = true;
                box.size = (Vector2)zones[i][1];
                List<NodeZoneData> datas = scene.ScenesData.NodeZoneDatas;
                var zone = (NodeZone)Add(go, "NodeZone", "NodeGraph", scene.NodeGraph, "SceneBehaviour", scene, "Collider2D", box,
                    "Nodes", scene.NodeGraph.Nodes.Where(n => box.OverlapPoint(n.Position)).ToList(), "Tags", datas.Count > i ? datas[i].tags : new ZoneTag[0],
                    "TerrorEffect", zones[i][5]);
                scene.NodeZones.Add(zone);
                if (zones[i][2] == null) continue;
                var group = new NodeZoneSpawner.SpawnGroup { ToSpawn = new List<GameObject> { Resources.Load<GameObject>((string)zones[i][2]) }, QualitiesRequired = (List<EditableQualityRequirement>)zones[i][3] };
                Add(go, "NodeZoneAgentSpawn", "period", zones[i][4], "SpawnGroups", new List<NodeZoneSpawner.SpawnGroup> { group });
            }
        }

        // A warp gate: the gate's prefab on its discovery, whose animation's events carry the locomotive through.
        private static Component Gate(GameObject discovery)
        {
            var gate = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Landmarks/Warp Gate"), discovery.transform);
            gate.name = "Warp Gate";
            return gate.GetComponent(Find("GateAnimationManager"));
        }

        // A region's tutorial scene: the bounds that keep the tutorial's locomotive near the region's centre.
        private static void BuildTutorialScene(string name)
        {
            var root = new GameObject(name);
            root.AddComponent<SceneContext>();
            Add(new GameObject("Tutorial Bounds"), "TutorialBounds");
        }

        // Adds the component named typeName (a game type) with the given field/value pairs, the rest filled.
        private static Component Add(GameObject go, string typeName, params object[] fields)
        {
            Type type = Find(typeName);
            if (type == null)
            {
                Console.Error.WriteLine("player: scene object '" + go.name + "': the game has no component " + typeName);
                return null;
            }
            Component component = go.AddComponent(type);
            Set(component, fields);
            Fill(component, 0);
            return component;
        }

        private static void Set(object target, params object[] fields)
        {
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                FieldInfo field = target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                object value = fields[i + 1] is Func<Type, object> asset ? asset(field.FieldType) : fields[i + 1];
                if (value != null && field.FieldType.IsEnum && !field.FieldType.IsInstanceOfType(value)) value = Enum.Parse(field.FieldType, value.ToString());
                field.SetValue(target, value);
            }
        }

        private static Func<Type, object> Asset(string path)
        {
            return type => Resources.Load(path, type);
        }

        private static void Fill(Component component, int depth)
        {
            // As the prefab filling (stubs/UnityEngine/Resources.cs): a behaviour that keeps an AudioSource it doesn't serialize and
            // serializes clips of its own plays them through the AudioSource it reads from its object, which the scene holds.
            FieldInfo[] all = component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            bool playsItsClips = all.Any(f => f.FieldType == typeof(AudioSource) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                && all.Any(f => f.IsPublic && (f.FieldType == typeof(AudioClip) || f.FieldType == typeof(AudioClip[])));
            if (playsItsClips && component.GetComponent<AudioSource>() == null) component.gameObject.AddComponent<AudioSource>();
            for (Type t = component.GetType(); t != null && t.Assembly != Engine; t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = (field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false);
                    object value = field.GetValue(component);
                    if (!serialized || (value is Object ? value as Object != null : value != null)) continue;
                    object filled = DefaultFor(field.FieldType, field.Name, component, depth);
                    if (filled != null) field.SetValue(component, filled);
                }
            }
        }

        private static object DefaultFor(Type type, string name, Component owner, int depth)
        {
            if (type == typeof(string)) return "";
            if (type == typeof(AudioClip[])) return new[] { Resources.Load<AudioClip>(name) };
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) return ScriptableObject.CreateInstance(type);
            // Collider2D is only a base: Unity adds its shapes, never it (a bare one here would be a point obstacle at each landmark).
            if (depth > 1 || type.IsAbstract || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) || type == typeof(Component) || type == typeof(Collider2D)) return null;
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            if (type == typeof(GameObject)) return child;
            if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
            Component component = child.AddComponent(type);
            Fill(component, depth + 1);
            return component;
        }

        private static object Get(object target, string member)
        {
            Type type = target.GetType();
            PropertyInfo property = type.GetProperty(member);
            return property != null ? property.GetValue(target) : type.GetField(member)?.GetValue(target);
        }

        private static Type Find(string name)
        {
            return Game.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Object).IsAssignableFrom(t));
        }
    }
}
