// Stand-in for UnityEngine.Component: a part attached to a GameObject, forwarding the GameObject's lookups.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject _gameObject;

        internal void Attach(GameObject owner) { _gameObject = owner; }

        internal override string GetName() { return _gameObject != null ? _gameObject.name : base.GetName(); }

        internal override void SetName(string value)
        {
            if (_gameObject != null) _gameObject.name = value; else base.SetName(value);
        }

        public GameObject gameObject { get { return _gameObject; } }

        public Transform transform { get { return _gameObject.transform; } }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public bool CompareTag(string tag) { return _gameObject.CompareTag(tag); }

        public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }

        public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }

        public Component[] GetComponents(Type type) { return _gameObject.GetComponents(type); }

        public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive) { return _gameObject.GetComponentInChildren<T>(includeInactive); }

        public Component GetComponentInChildren(Type type) { return _gameObject.GetComponentInChildren(type); }

        public T[] GetComponentsInChildren<T>() { return _gameObject.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }

        public Component[] GetComponentsInChildren(Type type) { return _gameObject.GetComponentsInChildren(type); }

        public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }

        public Component GetComponentInParent(Type type) { return _gameObject.GetComponentInParent(type); }

        public T[] GetComponentsInParent<T>() { return _gameObject.GetComponentsInParent<T>(); }

        public T[] GetComponentsInParent<T>(bool includeInactive) { return _gameObject.GetComponentsInParent<T>(includeInactive); }

        // ---- lifecycle, driven by GameObject and EngineLoop ----

        internal virtual void OnHierarchyActivated() { }

        internal virtual void OnHierarchyDeactivated() { }

        internal virtual void OnDestroying() { }

        internal void DestroyFromGameObject()
        {
            if (_destroyed) return;
            OnDestroying();
            _destroyed = true;
        }

        internal override void DestroyNow()
        {
            if (_destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, unlike Unity, which
            // refuses to destroy a Transform and logs an error instead.
            if (this is Transform)
            {
                _gameObject.DestroyNow();
                return;
            }
            if (_gameObject.activeInHierarchy) OnHierarchyDeactivated();
            OnDestroying();
            _destroyed = true;
            _gameObject.RemoveComponent(this);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject != null && gameObject.activeInHierarchy; }
        }

        internal virtual void OnEnabledChanged() { }
    }
}
