// Stand-in for UnityEngine.GameObject: a named, taggable, activatable holder of components, always with a Transform, living in a scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        private static readonly List<GameObject> s_live = new List<GameObject>();
        internal static bool s_creatingAsset;

        private readonly List<Component> _components = new List<Component>();
        private Transform _transform;
        private bool _activeSelf = true;
        private string _tag = "Untagged";
        internal Scene _scene;
        internal readonly bool _isAsset;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            _isAsset = s_creatingAsset;
            if (!_isAsset)
            {
                _scene = SceneManager.SceneForNewObjects;
                s_live.Add(this);
            }
            bool rect = components != null && components.Any(RectTransform.IsWanted);
            _transform = rect ? new RectTransform() : new Transform();
            _transform.Attach(this);
            _components.Add(_transform);
            EngineLoop.BeginDefer();
            try
            {
                foreach (Type type in components ?? new Type[0])
                {
                    AddComponent(type);
                }
                EngineLoop.DeferActivation(this);
            }
            finally
            {
                EngineLoop.EndDefer();
            }
        }

        internal static IEnumerable<GameObject> AllLive() { return s_live.ToArray(); }

        internal static void ForgetAll() { s_live.Clear(); }

        internal List<Component> ComponentList { get { return _components; } }

        internal bool IsAsset { get { return _isAsset; } }

        public Transform transform { get { return _transform; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any int is stored here, while Unity logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { return _tag; }
            // Any string is stored as the tag here, while Unity throws when the tag is not defined
            // in the project's tag list.
            set { _tag = value; }
        }

        public bool CompareTag(string tag) { return _tag == tag; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed || _isAsset || !_activeSelf) return false;
                Transform p = _transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public Scene scene
        {
            get
            {
                Transform root = _transform.root;
                return root.gameObject._scene;
            }
        }

        internal void SetActiveSilently(bool value) { _activeSelf = value; }

        internal void MoveToScene(Scene scene)
        {
            _scene = scene;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool before = activeInHierarchy;
            _activeSelf = value;
            bool after = activeInHierarchy;
            if (before == after) return;
            if (!after) DeactivateTree();
            else if (EngineLoop.IsDeferring) EngineLoop.DeferActivation(this);
            else ActivateTree();
        }

        internal void ActivateNew()
        {
            if (EngineLoop.IsDeferring)
            {
                EngineLoop.DeferActivation(this);
                return;
            }
            if (activeInHierarchy) ActivateTree();
        }

        internal void ActivateTree()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in _components.ToArray())
            {
                if (!c._destroyed && c.gameObject == this && activeInHierarchy) c.OnHierarchyActivated();
            }
            foreach (Transform child in _transform.ChildList.ToArray())
            {
                if (child.gameObject._activeSelf) child.gameObject.ActivateTree();
            }
        }

        internal void DeactivateTree()
        {
            foreach (Component c in _components.ToArray())
            {
                if (!c._destroyed) c.OnHierarchyDeactivated();
            }
            foreach (Transform child in _transform.ChildList.ToArray())
            {
                if (child.gameObject._activeSelf) child.gameObject.DeactivateTree();
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return _transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && needed != componentType && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            if (typeof(RectTransform).IsAssignableFrom(componentType))
            {
                if (!(_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return _transform;
            }
            if (componentType.IsAbstract) throw new ArgumentException("Cannot add abstract component " + componentType);
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            _components.Add(component);
            if (activeInHierarchy)
            {
                if (EngineLoop.IsDeferring) EngineLoop.DeferActivation(this);
                else component.OnHierarchyActivated();
            }
            return component;
        }

        private void ReplaceTransform(Transform replacement)
        {
            Transform old = _transform;
            replacement.Attach(this);
            replacement.TakeOver(old);
            _transform = replacement;
            _components[_components.IndexOf(old)] = replacement;
            old._destroyed = true;
        }

        internal void RemoveComponent(Component c) { _components.Remove(c); }

        public T GetComponent<T>()
        {
            foreach (Component c in _components)
            {
                if (c is T && !c._destroyed) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c) && !c._destroyed) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return _components.Where(c => c is T && !c._destroyed).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return _components.Where(c => type.IsInstanceOfType(c) && !c._destroyed).ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

        // As Unity's does, it looks at the object's own components even when the object is inactive.
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponent(type) ?? GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var result = new List<Component>();
            Collect(type, includeInactive, result);
            return result.ToArray();
        }

        private void Collect(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !activeInHierarchy) return;
            result.AddRange(GetComponents(type));
            foreach (Transform child in _transform.ChildList)
            {
                child.gameObject.Collect(type, includeInactive, result);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = _transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var result = new List<T>();
            for (Transform t = _transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.GetComponents<T>());
            }
            return result.ToArray();
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in s_live.Where(g => g.transform.parent == null && g.activeInHierarchy && g.name == parts[0]))
                {
                    Transform found = root.transform.Find(parts[1]);
                    if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
                }
                return null;
            }
            return s_live.FirstOrDefault(g => !g._destroyed && g.activeInHierarchy && g.name == name);
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// A tag that is not defined matches nothing here and gives null, while Unity throws for a
        /// tag not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return s_live.FirstOrDefault(g => !g._destroyed && g.activeInHierarchy && g._tag == tag);
        }

        /// <summary>
        /// Here too, a tag that is not defined gives an empty array instead of the exception Unity
        /// throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return s_live.Where(g => !g._destroyed && g.activeInHierarchy && g._tag == tag).ToArray();
        }

        // ---- destroy ----

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            if (activeInHierarchy) DeactivateTree();
            foreach (Transform child in _transform.ChildList.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (Component c in _components.ToArray())
            {
                c.DestroyFromGameObject();
            }
            if (_transform.parent != null) _transform.SetParent(null, false);
            _destroyed = true;
            s_live.Remove(this);
        }
    }
}
