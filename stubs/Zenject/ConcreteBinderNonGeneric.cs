// Stand-in for Zenject's binder chain (ConcreteBinder/FromBinder/ScopeBinder/NonLazyBinder folded into one): each call fills in the binding.
using System;

namespace Zenject
{
    /// <summary>
    /// Records each chained call on one shared Binding and returns the same binder, so the calls
    /// can come in any order. A later From call replaces the earlier source and path. To throws
    /// unless the concrete type can be assigned to every contract.
    /// </summary>
    public class ConcreteBinderNonGeneric
    {
        internal readonly Binding Binding;

        internal ConcreteBinderNonGeneric(Binding binding)
        {
            Binding = binding;
        }

        public ConcreteBinderNonGeneric To(Type concreteType)
        {
            foreach (Type contract in Binding.Contracts)
            {
                if (!contract.IsAssignableFrom(concreteType))
                {
                    throw new ZenjectException(concreteType + " does not derive from " + contract);
                }
            }
            Binding.Concrete = concreteType;
            return this;
        }

        public ConcreteBinderNonGeneric FromResource(string resourcePath)
        {
            return From(BindingSource.Resource, resourcePath);
        }

        public ConcreteBinderNonGeneric FromScriptableObjectResource(string resourcePath)
        {
            return From(BindingSource.ScriptableObjectResource, resourcePath);
        }

        public ConcreteBinderNonGeneric FromComponentInNewPrefabResource(string resourcePath)
        {
            return From(BindingSource.ComponentInNewPrefabResource, resourcePath);
        }

        public ConcreteBinderNonGeneric FromNewComponentOnNewGameObject()
        {
            return From(BindingSource.NewComponentOnNewGameObject, null);
        }

        public ConcreteBinderNonGeneric FromComponentInHierarchy()
        {
            return From(BindingSource.ComponentInHierarchy, null);
        }

        public ConcreteBinderNonGeneric UnderTransformGroup(string group)
        {
            Binding.TransformGroup = group;
            return this;
        }

        public ConcreteBinderNonGeneric WithGameObjectName(string gameObjectName)
        {
            Binding.GameObjectName = gameObjectName;
            return this;
        }

        public ConcreteBinderNonGeneric AsSingle()
        {
            Binding.Single = true;
            return this;
        }

        public ConcreteBinderNonGeneric NonLazy()
        {
            Binding.NonLazy = true;
            return this;
        }

        internal ConcreteBinderNonGeneric From(BindingSource source, string resourcePath)
        {
            Binding.Source = source;
            Binding.ResourcePath = resourcePath;
            return this;
        }
    }
}
