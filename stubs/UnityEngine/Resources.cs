// Stand-in for UnityEngine.Resources (and ResourceRequest): assets are made from the files under EngineLoop.ResourcesPath:
// - a ScriptableObject: CreateInstance, filled from <path>.json where one is shipped;
// - a component (a prefab): a GameObject holding it; its serialized component/GameObject fields get child objects named after
//   the field (recursively), its sprites/textures/clips/materials blank placeholders (a clip array one blank clip), and
//   <path>.json (if any) fills its fields;
//   a behaviour that plays its own clips through an AudioSource it reads from its object gets one beside it;
//   a prefab that needs more is described by <path>.prefab.json: { "name", "active", "tag", "layer", "position": [x, y], "components": [ { "type", "fields" } ], "children": [ ... ] }
//   (a field's string value naming a path under that object refers to it or its component of the field's type, an interface
//   too, as a prefab's own references (Odin's, for interface fields) do; a field given null stays null, as a reference left
//   unassigned in the inspector; a component's
//   "calls": { "onClick": "Type.Method" } gives that event a persistent call of the method on the nearest such component up from the object);
// - a TextAsset: <path>.txt, .bytes, .json, .csv, .xml; sprites, textures, clips (a second of silence), materials: blank ones named after the path.
// Untyped Load gives the .prefab.json prefab, else a TextAsset, else a blank GameObject. Loaded assets are kept (one per path and type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        private static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml", ".html", ".yaml" };
        private static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        internal static void ClearCache() { s_cache.Clear(); }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // The cache key includes the type, so loading one path as a GameObject and as a
            // component builds two separate prefabs, whereas in Unity the component sits on the
            // same prefab GameObject.
            string key = systemTypeInstance.FullName + ":" + path;
            Object asset;
            if (s_cache.TryGetValue(key, out asset) && asset != null) return asset;
            asset = Make(path, systemTypeInstance);
            if (asset != null) s_cache[key] = asset;
            return asset;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The asset is loaded synchronously before the request is handed back; in Unity the
            // load runs in the background and the request finishes later.
            var request = new ResourceRequest { asset = Load<T>(path) };
            request.Complete();
            return request;
        }

        private static string FileFor(string path, string extension)
        {
            string file = Path.Combine(EngineLoop.ResourcesPath, path.Replace('\\', '/')) + extension;
            return File.Exists(file) ? file : null;
        }

        private static Object Make(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (typeof(TextAsset).IsAssignableFrom(type)) return MakeText(path);
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return MakeScriptableObject(path, type);
            if (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject) || type == typeof(Object))
            {
                string description = FileFor(path, ".prefab.json");
                if (description != null)
                {
                    GameObject described = Prefabs.FromDescription(JObject.Parse(File.ReadAllText(description)), name);
                    if (typeof(Component).IsAssignableFrom(type)) return described.GetComponent(type);
                    return described;
                }
                if (type == typeof(Object))
                {
                    TextAsset text = MakeText(path);
                    if (text != null) return text;
                }
                // A path with no file still gives a blank GameObject here, and a component type a
                // fresh prefab holding one, where Unity's Resources.Load gives null when no asset
                // is at the path.
                if (type == typeof(GameObject) || type == typeof(Object)) return Prefabs.Blank(name, null);
                if (type.IsAbstract || type.IsInterface) return null;
                GameObject prefab = Prefabs.Blank(name, type);
                Component component = prefab.GetComponent(type);
                string json = FileFor(path, ".json");
                if (json != null) Json.Populate(File.ReadAllText(json), component);
                return component;
            }
            // Sprites, textures, clips and materials come back as blank placeholders even when no
            // file exists, unlike Unity, which returns null.
            return Prefabs.BlankAsset(type, name);
        }

        private static TextAsset MakeText(string path)
        {
            foreach (string ext in s_textExtensions)
            {
                string file = FileFor(path, ext);
                if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        private static ScriptableObject MakeScriptableObject(string path, Type type)
        {
            if (type.IsAbstract) return null;
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            instance.name = Path.GetFileName(path);
            Prefabs.FillDefaults(instance, false, 0);
            string json = FileFor(path, ".json");
            if (json != null) Json.Populate(File.ReadAllText(json), instance);
            instance.CallMessage("Awake");
            instance.CallMessage("OnEnable");
            return instance;
        }

        // ---- JSON into objects: serialized fields (public or [SerializeField]); a string where an engine object is expected names a resource path ----

        internal static class Json
        {
            private static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
            {
                ContractResolver = new SerializedFieldsResolver(),
                Converters = { new AssetReferenceConverter() },
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };

            internal static void Populate(string json, object target)
            {
                JsonConvert.PopulateObject(json, target, s_settings);
            }

            internal static void Populate(JToken json, object target)
            {
                using (JsonReader reader = json.CreateReader())
                {
                    JsonSerializer.Create(s_settings).Populate(reader, target);
                }
            }

            private sealed class SerializedFieldsResolver : DefaultContractResolver
            {
                protected override List<MemberInfo> GetSerializableMembers(Type objectType)
                {
                    List<MemberInfo> members = base.GetSerializableMembers(objectType);
                    for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    {
                        foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (f.IsDefined(typeof(SerializeField), true) && !members.Contains(f)) members.Add(f);
                        }
                    }
                    return members;
                }

                // As Unity's serializer: a serializable class without a parameterless constructor is made without running one.
                protected override JsonObjectContract CreateObjectContract(Type objectType)
                {
                    JsonObjectContract contract = base.CreateObjectContract(objectType);
                    if (contract.DefaultCreator == null && objectType.IsClass && !objectType.IsAbstract) contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                    return contract;
                }

                protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
                {
                    JsonProperty property = base.CreateProperty(member, memberSerialization);
                    if (member is FieldInfo && member.IsDefined(typeof(SerializeField), true))
                    {
                        property.Readable = true;
                        property.Writable = true;
                    }
                    return property;
                }
            }

            private sealed class AssetReferenceConverter : JsonConverter
            {
                public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType) || objectType.IsInterface; }

                public override bool CanWrite { get { return false; } }

                public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
                {
                    if (reader.TokenType == JsonToken.Null) return null;
                    if (reader.TokenType == JsonToken.String) return Own((string)reader.Value, objectType) ?? Load((string)reader.Value, objectType);
                    JObject obj = JObject.Load(reader);
                    if ((typeof(ScriptableObject).IsAssignableFrom(objectType) || objectType == typeof(RuntimeAnimatorController) || objectType == typeof(AnimationClip)) && !objectType.IsAbstract)
                    {
                        var instance = (Object)Activator.CreateInstance(objectType, true);
                        Prefabs.FillDefaults(instance, false, 0);
                        Populate(obj, instance);
                        return instance;
                    }
                    return existingValue;
                }

                public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }

                // In a prefab description, a string naming a path under the described object refers to that object (or its component).
                private static Object Own(string path, Type objectType)
                {
                    Transform found = Prefabs.Describing == null ? null : Prefabs.Describing.transform.Find(path);
                    if (found == null) return null;
                    return objectType == typeof(GameObject) ? (Object)found.gameObject : found.GetComponent(objectType);
                }
            }
        }

        // ---- prefabs: asset GameObjects that get no messages until instantiated ----

        internal static class Prefabs
        {
            private const int MaxDepth = 3;

            internal static GameObject Describing;

            internal static GameObject Blank(string name, Type componentType)
            {
                bool was = GameObject.s_creatingAsset;
                GameObject.s_creatingAsset = true;
                try
                {
                    // Every loaded or described object gets a RectTransform, while a Unity prefab
                    // object outside UI carries a plain Transform.
                    var go = new GameObject(name, typeof(RectTransform));
                    if (componentType != null)
                    {
                        Component c = componentType == typeof(Transform) || componentType == typeof(RectTransform) ? go.transform : go.AddComponent(componentType);
                        FillDefaults(c, true, 0);
                    }
                    return go;
                }
                finally
                {
                    GameObject.s_creatingAsset = was;
                }
            }

            internal static Object BlankAsset(Type type, string name)
            {
                if (type == typeof(Sprite)) return Sprite.Blank(name);
                if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
                if (type == typeof(AudioClip)) return new AudioClip { name = name, length = 1f };
                if (type == typeof(Material)) return new Material { name = name };
                if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }

            internal static GameObject FromDescription(JObject description, string defaultName)
            {
                bool was = GameObject.s_creatingAsset;
                GameObject.s_creatingAsset = true;
                try
                {
                    var calls = new List<Action>();
                    GameObject built = Build(description, defaultName, null, calls);
                    foreach (Action call in calls) call();
                    return built;
                }
                finally
                {
                    GameObject.s_creatingAsset = was;
                }
            }

            private static GameObject Build(JObject description, string defaultName, Transform parent, List<Action> calls)
            {
                var go = new GameObject((string)description["name"] ?? defaultName, typeof(RectTransform));
                if (parent != null) go.transform.SetParent(parent, false);
                if (description["active"] != null) go.SetActiveSilently((bool)description["active"]);
                if (description["tag"] != null) go.tag = (string)description["tag"];
                if (description["layer"] != null) go.layer = LayerMask.NameToLayer((string)description["layer"]);
                if (description["position"] != null) go.transform.localPosition = new Vector3((float)description["position"][0], (float)description["position"][1], 0f);
                var children = description["children"] as JArray;
                if (children != null)
                {
                    foreach (JObject child in children.OfType<JObject>()) Build(child, "Child", go.transform, calls);
                }
                var components = description["components"] as JArray;
                if (components != null)
                {
                    foreach (JToken entry in components)
                    {
                        string typeName = entry.Type == JTokenType.String ? (string)entry : (string)entry["type"];
                        Type type = FindType(typeName);
                        if (type == null) throw new InvalidOperationException("Prefab component type not found: " + typeName);
                        Component c = go.GetComponent(type) ?? go.AddComponent(type);
                        var fields = entry.Type == JTokenType.Object ? entry["fields"] as JObject : null;
                        Describing = go;
                        if (fields != null) Json.Populate(fields, c);
                        Describing = null;
                        FillDefaults(c, true, 0, fields == null ? null : fields.Properties().Where(p => p.Value.Type == JTokenType.Null).Select(p => p.Name).ToList());
                        var persistent = entry.Type == JTokenType.Object ? entry["calls"] as JObject : null;
                        if (persistent != null)
                        {
                            foreach (JProperty call in persistent.Properties()) calls.Add(PersistentCall(c, call.Name, (string)call.Value));
                        }
                    }
                }
                return go;
            }

            // Resolved once the whole prefab is built, as its parents' components then exist.
            private static Action PersistentCall(Component owner, string eventName, string call)
            {
                return () =>
                {
                    int dot = call.LastIndexOf('.');
                    Type type = FindType(call.Substring(0, dot));
                    Component target = null;
                    for (Transform t = owner.transform; t != null && target == null; t = t.parent) target = t.GetComponent(type);
                    MethodInfo method = type.GetMethod(call.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    PropertyInfo property = owner.GetType().GetProperty(eventName, members);
                    object unityEvent = property != null ? property.GetValue(owner) : owner.GetType().GetField(eventName, members).GetValue(owner);
                    if (target == null || method == null) throw new InvalidOperationException("Prefab persistent call not found: " + call);
                    ((Events.UnityEventBase)unityEvent).PersistentCalls.Add(new KeyValuePair<Object, MethodInfo>(target, method));
                };
            }

            private static Type FindType(string name)
            {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type t = assembly.GetType(name, false);
                    if (t != null) return t;
                }
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    Type found = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                    if (found != null) return found;
                }
                return null;
            }

            // As Unity's serializer leaves them: no null strings, arrays, lists or serializable class values; in a prefab,
            // component fields point at the object's own component of that type (one a description put there), else they and
            // GameObject fields point at the child object named after the field (one a description put there, else a new one);
            // asset fields at blank assets.
            internal static void FillDefaults(object target, bool inPrefab, int depth, ICollection<string> leftNull = null)
            {
                var component = target as Component;
                if (inPrefab && component != null && PlaysThroughItsAudioSource(component.GetType()) && component.GetComponent<AudioSource>() == null)
                {
                    component.gameObject.AddComponent<AudioSource>();
                }
                for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
                {
                    if (t.Assembly == typeof(Object).Assembly) continue;
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!ObjectCloner.IsSerialized(field) || field.IsInitOnly || (leftNull != null && leftNull.Contains(field.Name))) continue;
                        object value = field.GetValue(target);
                        if (value is Object ? value as Object != null : value != null) continue;
                        object filled = DefaultFor(field, inPrefab ? component : null, depth);
                        if (filled != null) field.SetValue(target, filled);
                    }
                }
            }

            // A behaviour that keeps an AudioSource it doesn't serialize, and serializes clips of its own (AudioLoop, RandomClip, ...),
            // plays them through the AudioSource it reads from its object with GetComponent: Unity's prefab holds one there.
            internal static bool PlaysThroughItsAudioSource(Type type)
            {
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                return fields.Any(f => f.FieldType == typeof(AudioSource) && !ObjectCloner.IsSerialized(f))
                    && fields.Any(f => (f.FieldType == typeof(AudioClip) || f.FieldType == typeof(AudioClip[])) && ObjectCloner.IsSerialized(f));
            }

            private static object DefaultFor(FieldInfo field, Component owner, int depth)
            {
                Type type = field.FieldType;
                if (type == typeof(string)) return "";
                if (type == typeof(AudioClip[])) return new[] { (AudioClip)BlankAsset(typeof(AudioClip), field.Name) };
                if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
                if (typeof(Object).IsAssignableFrom(type))
                {
                    if (owner != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
                    {
                        if (depth >= MaxDepth || type.IsAbstract || type.IsInterface || type == typeof(Component)) return null;
                        Component own = typeof(Transform).IsAssignableFrom(type) ? null : owner.GetComponent(type);
                        if (own != null && own != owner) return own;
                        Transform described = owner.transform.Find(field.Name);
                        GameObject child = described != null ? described.gameObject : new GameObject(field.Name, typeof(RectTransform));
                        child.transform.SetParent(owner.transform, false);
                        if (type == typeof(GameObject)) return child;
                        if (described != null && !typeof(Transform).IsAssignableFrom(type) && child.GetComponent(type) != null) return child.GetComponent(type);
                        Component c = typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type);
                        if (!typeof(Transform).IsAssignableFrom(type)) FillDefaults(c, true, depth + 1);
                        return c;
                    }
                    if (type == typeof(Sprite) || typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip) || type == typeof(Material))
                    {
                        return BlankAsset(type == typeof(Texture) ? typeof(Texture2D) : type, field.Name);
                    }
                    return null;
                }
                if (type.IsClass && type.IsSerializable && !type.IsAbstract && type.Assembly != typeof(Object).Assembly && !typeof(Delegate).IsAssignableFrom(type) && depth < MaxDepth)
                {
                    ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
                    if (ctor == null) return null;
                    object instance = ctor.Invoke(null);
                    FillDefaults(instance, false, depth + 1);
                    return instance;
                }
                return null;
            }
        }
    }
}
