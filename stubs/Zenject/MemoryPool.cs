// Stand-in for Zenject's memory pools (MemoryPoolBase, MemoryPool, MonoMemoryPool): keep despawned items and hand them out again before making new ones.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Despawned items wait on a stack and are handed out again before new ones are made. Zenject's
    /// MonoMemoryPool also moves a despawned item back under the parent it had when it was made;
    /// this one only deactivates its GameObject.
    /// </summary>
    internal interface IMemoryPoolSetup
    {
        void Setup(Func<object> create, int initialSize);
    }

    public abstract class MemoryPoolBase<TContract> : IMemoryPoolSetup
    {
        private readonly Stack<TContract> _inactive = new Stack<TContract>();
        private readonly List<TContract> _active = new List<TContract>();
        private Func<object> _create;

        void IMemoryPoolSetup.Setup(Func<object> create, int initialSize)
        {
            _create = create;
            for (int i = 0; i < initialSize; i++)
            {
                _inactive.Push(CreateItem());
            }
        }

        internal TContract SpawnItem()
        {
            if (_create == null)
            {
                throw new ZenjectException(GetType().Name + " was not bound with BindMemoryPool");
            }
            TContract item = _inactive.Count > 0 ? _inactive.Pop() : CreateItem();
            _active.Add(item);
            OnSpawned(item);
            return item;
        }

        public void Despawn(TContract item)
        {
            if (_inactive.Contains(item))
            {
                throw new ZenjectException("Tried to despawn an item of " + GetType().Name + " that is already in the pool");
            }
            _active.Remove(item);
            OnDespawned(item);
            _inactive.Push(item);
        }

        public void DespawnAll()
        {
            foreach (var item in _active.ToArray())
            {
                Despawn(item);
            }
        }

        private TContract CreateItem()
        {
            var item = (TContract)_create();
            OnCreated(item);
            return item;
        }

        protected virtual void OnCreated(TContract item)
        {
        }

        protected virtual void OnSpawned(TContract item)
        {
        }

        protected virtual void OnDespawned(TContract item)
        {
        }
    }

    public class MemoryPool<TValue> : MemoryPoolBase<TValue>
    {
        public TValue Spawn()
        {
            TValue item = SpawnItem();
            Reinitialize(item);
            return item;
        }

        protected virtual void Reinitialize(TValue item)
        {
        }
    }

    public class MonoMemoryPool<TValue> : MemoryPool<TValue> where TValue : Component
    {
        protected override void OnCreated(TValue item)
        {
            item.gameObject.SetActive(false);
        }

        protected override void OnSpawned(TValue item)
        {
            item.gameObject.SetActive(true);
        }

        protected override void OnDespawned(TValue item)
        {
            item.gameObject.SetActive(false);
        }
    }
}
