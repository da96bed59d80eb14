// Stand-in for Zenject's DiContainer, engine part: instances made from Resources, prefabs and GameObjects. Copies of
// prefabs are made inactive, injected, then activated, so that their Awake/OnEnable see the [Inject] members filled.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Zenject
{
    public partial class DiContainer
    {
        /// <summary>
        /// Turns a binding's engine source into an object: a Resources asset, a copy of a
        /// ScriptableObject resource, a prefab copy, a component on a new GameObject, or the first
        /// matching component in the loaded scenes. Prefab copies are made from a source that is
        /// briefly deactivated. For a binding, injecting the new objects and activating them is
        /// handed back as afterInject for the caller to run. New root objects go under a named
        /// group kept in _groups, which is remade once destroyed, or else into the container's
        /// scene.
        /// </summary>
        private readonly Dictionary<string, Transform> _groups = new Dictionary<string, Transform>();

        // The scene of the SceneContext that owns this container: where the root objects it makes go.
        internal Scene? _scene;

        public T InstantiatePrefabForComponent<T>(Object prefab, Transform parent)
        {
            if (prefab == null)
            {
                throw new ZenjectException("Cannot instantiate a missing prefab for " + typeof(T));
            }
            bool active;
            GameObject copy = InstantiateInactive(prefab, parent, out active);
            InjectGameObject(copy);
            copy.SetActive(active);
            var component = copy.GetComponentInChildren<T>(true);
            if (component == null)
            {
                throw new ZenjectException("Prefab " + prefab.name + " has no " + typeof(T));
            }
            return component;
        }

        // Injects every component of a GameObject and its children that isn't injected yet.
        internal void InjectGameObject(GameObject gameObject)
        {
            foreach (Component component in gameObject.GetComponentsInChildren<Component>(true))
            {
                Inject(component);
            }
        }

        private object CreateFromEngine(Binding binding, out Action afterInject)
        {
            afterInject = null;
            switch (binding.Source)
            {
                case BindingSource.Resource:
                    return Load(binding);
                case BindingSource.ScriptableObjectResource:
                    return Object.Instantiate(Load(binding));
                case BindingSource.ComponentInNewPrefabResource:
                {
                    bool active;
                    GameObject copy = InstantiateInactive(Load(binding), Group(binding.TransformGroup), out active);
                    return Activating(copy, binding, active, out afterInject);
                }
                case BindingSource.NewComponentOnNewGameObject:
                {
                    var created = new GameObject(binding.Concrete.Name);
                    created.SetActive(false);
                    Place(created, Group(binding.TransformGroup));
                    created.AddComponent(binding.Concrete);
                    return Activating(created, binding, true, out afterInject);
                }
                default:
                    return FindInHierarchy(binding.Concrete);
            }
        }

        private Object Load(Binding binding)
        {
            Object asset = Resources.Load(binding.ResourcePath, binding.Concrete);
            if (asset == null)
            {
                throw new ZenjectException("No " + binding.Concrete + " at Resources/" + binding.ResourcePath);
            }
            return asset;
        }

        private Component Activating(GameObject gameObject, Binding binding, bool active, out Action afterInject)
        {
            if (binding.GameObjectName != null)
            {
                gameObject.name = binding.GameObjectName;
            }
            afterInject = () =>
            {
                InjectGameObject(gameObject);
                gameObject.SetActive(active);
            };
            Component component = gameObject.GetComponentInChildren(binding.Concrete, true);
            if (component == null)
            {
                throw new ZenjectException(gameObject.name + " has no " + binding.Concrete);
            }
            return component;
        }

        // A copy of the prefab, made while the prefab is inactive so that no message runs on the copy before injection.
        private GameObject InstantiateInactive(Object prefab, Transform parent, out bool active)
        {
            var component = prefab as Component;
            GameObject source = component != null ? component.gameObject : (GameObject)prefab;
            active = source.activeSelf;
            source.SetActive(false);
            GameObject copy;
            try
            {
                copy = Object.Instantiate(source, parent);
            }
            finally
            {
                source.SetActive(active);
            }
            if (parent == null)
            {
                Place(copy, null);
            }
            return copy;
        }

        private void Place(GameObject gameObject, Transform parent)
        {
            if (parent != null)
            {
                gameObject.transform.SetParent(parent, false);
            }
            else if (_scene.HasValue && _scene.Value.IsValid())
            {
                gameObject.MoveToScene(_scene.Value);
            }
        }

        private Transform Group(string name)
        {
            if (name == null)
            {
                return null;
            }
            Transform group;
            if (!_groups.TryGetValue(name, out group) || group == null)
            {
                var created = new GameObject(name);
                Place(created, null);
                group = created.transform;
                _groups[name] = group;
            }
            return group;
        }

        private static Component FindInHierarchy(Type type)
        {
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                {
                    Component found = root.GetComponentInChildren(type, true);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            throw new ZenjectException("No " + type + " in the loaded scenes");
        }
    }
}
