// Stand-in for UnityEngine's built-in components that only hold state here (Animator, AudioSource, Camera, renderers,
// ParticleSystem, TextMesh, Canvas, CanvasGroup, MeshFilter, Collider) and their enums: nothing is drawn or played aloud.
// An Animator plays its controller's first clip when enabled, the clip Play names and the clip named after a trigger it is
// set (the state that trigger's transition leads to), sending the clip's animation events
// to the object's behaviours as its time reaches them (scaled time, or unscaled where a prefab description says "unscaledTime").
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }

        public AnimatorControllerParameterType type { get; set; }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public float speed { get; set; } = 1f;

        // The state last asked for by Play.
        public string CurrentState { get; private set; }

        /// <summary>
        /// Lists only the names given to the Set methods, with triggers listed only while set, and
        /// reads each type from the stored value. Unity instead lists the parameters declared in
        /// the controller.
        /// </summary>
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                return _values.Select(pair => new AnimatorControllerParameter
                {
                    name = pair.Key,
                    type = pair.Value is bool ? AnimatorControllerParameterType.Bool
                        : pair.Value is int ? AnimatorControllerParameterType.Int
                        : pair.Value is float ? AnimatorControllerParameterType.Float
                        : AnimatorControllerParameterType.Trigger
                }).ToArray();
            }
        }

        public void SetBool(string name, bool value) { _values[name] = value; }

        public bool GetBool(string name) { return Get<bool>(name); }

        public void SetInteger(string name, int value) { _values[name] = value; }

        public int GetInteger(string name) { return Get<int>(name); }

        public void SetFloat(string name, float value) { _values[name] = value; }

        public float GetFloat(string name) { return Get<float>(name); }

        public void SetTrigger(string name)
        {
            _values[name] = "trigger";
            if (runtimeAnimatorController != null && runtimeAnimatorController.animationClips.Any(c => c.name == name)) Play(name);
        }

        public void ResetTrigger(string name) { _values.Remove(name); }

        public void Play(string stateName) { Play(stateName, 0, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
            Run(runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips.FirstOrDefault(c => c.name == stateName));
        }

        [JsonProperty("unscaledTime")]
        internal bool UnscaledTime;

        private KeyValuePair<string, float>[] _events = new KeyValuePair<string, float>[0];
        private int _nextEvent;
        private float _clipTime;
        private IDisposable _ticking;

        internal override void OnHierarchyActivated()
        {
            if (enabled && runtimeAnimatorController != null) Run(runtimeAnimatorController.animationClips.FirstOrDefault());
        }

        // Deactivated, an animator resets its parameters (Unity keeps them only with keepAnimatorControllerStateOnDisable): bools,
        // ints and floats to their types' defaults, triggers unset.
        internal override void OnHierarchyDeactivated()
        {
            foreach (string name in _values.Keys.ToList())
            {
                object value = _values[name];
                if (value is bool) _values[name] = false;
                else if (value is int) _values[name] = 0;
                else if (value is float) _values[name] = 0f;
                else _values.Remove(name);
            }
        }

        private void Run(AnimationClip clip)
        {
            _events = clip == null ? new KeyValuePair<string, float>[0] : clip.Events.OrderBy(e => e.Value).ToArray();
            _nextEvent = 0;
            _clipTime = 0f;
            if (_events.Length > 0 && _ticking == null) _ticking = EngineLoop.Register(EngineLoop.Phase.Update, Tick);
        }

        private void Tick()
        {
            if (this == null || !isActiveAndEnabled || _nextEvent >= _events.Length)
            {
                _ticking.Dispose();
                _ticking = null;
                return;
            }
            _clipTime += (UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
            while (_nextEvent < _events.Length && _events[_nextEvent].Value <= _clipTime && this != null)
            {
                string message = _events[_nextEvent++].Key;
                foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>()) behaviour.SendMessageInternal(message);
            }
        }

        /// <summary>
        /// Does nothing here; in Unity it ends the recorder's playback mode.
        /// </summary>
        public void StopPlayback() { }

        private T Get<T>(string name)
        {
            object value;
            return _values.TryGetValue(name, out value) && value is T ? (T)value : default(T);
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public enum AudioSourceCurveType
    {
        CustomRolloff = 0,
        SpatialBlend = 1,
        ReverbZoneMix = 2,
        Spread = 3
    }

    public class AudioSource : Behaviour
    {
        private readonly Dictionary<AudioSourceCurveType, AnimationCurve> _curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
        private bool _playing;
        private float _startedAt;

        public AudioClip clip { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public float spread { get; set; }

        // Playing lasts the clip's length unless looping.
        public bool isPlaying
        {
            get
            {
                if (!_playing) return false;
                if (loop || clip == null || clip.length <= 0f) return true;
                return Time.time - _startedAt < clip.length;
            }
        }

        public float time
        {
            get
            {
                if (!_playing) return 0f;
                float t = Time.time - _startedAt;
                return clip != null && clip.length > 0f && loop ? t % clip.length : t;
            }
        }

        public void Play()
        {
            _playing = true;
            _startedAt = Time.time;
        }

        public void Stop() { _playing = false; }

        /// <summary>
        /// Does nothing here, so isPlaying and time are untouched, unlike Unity, which plays the
        /// clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }

        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { _curves[type] = curve; }

        public AnimationCurve GetCustomCurve(AudioSourceCurveType type)
        {
            AnimationCurve curve;
            return _curves.TryGetValue(type, out curve) ? curve : new AnimationCurve();
        }
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }

        public Vector3 direction { get; set; }
    }

    // An orthographic camera looking down +z: screen and world points are converted for real.
    public class Camera : Behaviour
    {
        private Rect _rect = new Rect(0f, 0f, 1f, 1f);
        private float _aspect = -1f;

        public static Camera main
        {
            get
            {
                return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public RenderTexture targetTexture { get; set; }
        public float depth { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = Color.black;
        public int cullingMask { get; set; } = -1;

        public Rect rect
        {
            get { return _rect; }
            set { _rect = value; }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(_rect.x * w, _rect.y * h, _rect.width * w, _rect.height * h);
            }
        }

        public float aspect
        {
            get
            {
                if (_aspect > 0f) return _aspect;
                Rect p = pixelRect;
                return p.height > 0f ? p.width / p.height : 1f;
            }
            set { _aspect = value; }
        }

        /// <summary>
        /// Does nothing here; Unity renders the camera's view at once.
        /// </summary>
        public void Render() { }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        /// <summary>
        /// The orthographic flag is ignored and the mapping is always orthographic, unlike Unity,
        /// which projects in perspective when the flag is false. Example: a 1920x1080 screen, full
        /// rect, size 5 and a camera at the origin with no rotation or scale give aspect 1.778 and
        /// halfW 8.89. So the centre (960, 540) maps to (0, 0), and x 1920 maps to 8.89.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            Vector3 local = new Vector3((v.x - 0.5f) * 2f * halfW, (v.y - 0.5f) * 2f * halfH, position.z);
            return transform.TransformPoint(local);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float halfH = orthographicSize, halfW = orthographicSize * aspect;
            Rect p = pixelRect;
            return new Vector3(p.x + (local.x / (2f * halfW) + 0.5f) * p.width, p.y + (local.y / (2f * halfH) + 0.5f) * p.height, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(origin, transform.forward);
        }
    }

    public class Renderer : Behaviour
    {
        private Material _material;

        public Material sharedMaterial { get; set; }

        // Asking for the material makes this renderer's own copy, as Unity does.
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    _material = new Material(sharedMaterial);
                    sharedMaterial = _material;
                }
                return _material;
            }
            set
            {
                _material = value;
                sharedMaterial = value;
            }
        }

        public int sortingOrder { get; set; }

        public string sortingLayerName { get; set; } = "Default";
    }

    public enum SpriteMaskInteraction
    {
        None = 0,
        VisibleInsideMask = 1,
        VisibleOutsideMask = 2
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public SpriteMaskInteraction maskInteraction { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh { get; set; }

        public Mesh mesh
        {
            get
            {
                if (_mesh == null)
                {
                    _mesh = new Mesh();
                    // Only the vertices are copied into the new mesh, unlike Unity, whose copy
                    // also carries triangles, normals, UVs and the rest.
                    if (sharedMesh != null) _mesh.vertices = (Vector3[])sharedMesh.vertices.Clone();
                    sharedMesh = _mesh;
                }
                return _mesh;
            }
            set
            {
                _mesh = value;
                sharedMesh = value;
            }
        }
    }

    public class ParticleSystem : Component
    {
        private bool _playing = true;

        public bool isStopped { get { return !_playing; } }

        /// <summary>
        /// Changes only this system, unlike Unity, whose Play() defaults to withChildren true and
        /// so also starts the child systems.
        /// </summary>
        public void Play() { _playing = true; }

        public void Play(bool withChildren) { SetPlaying(true, withChildren); }

        public void Stop(bool withChildren) { SetPlaying(false, withChildren); }

        private void SetPlaying(bool playing, bool withChildren)
        {
            if (!withChildren)
            {
                _playing = playing;
                return;
            }

            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>(true))
            {
                system._playing = playing;
            }
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";

        public Color color { get; set; } = Color.white;
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;

        public bool blocksRaycasts { get; set; } = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class Collider : Behaviour
    {
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    // No 3D physics in this game's 2D world: queries find nothing.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            return false;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
    }

    public class MissingReferenceException : System.Exception
    {
        public MissingReferenceException() { }

        public MissingReferenceException(string message) : base(message) { }
    }
}
