// Stand-in for Zenject's bind info: what one Container.Bind…() chain said (contracts, concrete type, where instances come from, scope).
using System;
using System.Collections.Generic;

namespace Zenject
{
    internal enum BindingSource
    {
        New,
        Instance,
        Resource,
        ScriptableObjectResource,
        ComponentInNewPrefabResource,
        NewComponentOnNewGameObject,
        ComponentInHierarchy
    }

    internal sealed class Binding
    {
        public readonly List<Type> Contracts = new List<Type>();
        public Type Concrete;
        public BindingSource Source;
        public object Instance;
        public string ResourcePath;
        public string TransformGroup;
        public string GameObjectName;
        public bool Single;
        public bool NonLazy;

        // For a memory pool binding: how its items are made, and how many are made up front.
        public Binding Item;
        public int InitialSize;

        public Binding(Type concrete, params Type[] contracts)
        {
            Concrete = concrete;
            Contracts.AddRange(contracts);
        }
    }
}
