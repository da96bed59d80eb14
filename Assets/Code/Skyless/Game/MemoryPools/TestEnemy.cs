/*
 * Defines a Zenject-pooled test object that is given sequential ids, and a pool of transient
 * messages that return themselves to the pool when they end.
 */
using System.Collections.Generic;
using System.Linq;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.MemoryPools
{
    public class TestEnemy
    {
        /// <summary>
        /// Shared by every instance and increased once per construction, so ids count up from 0
        /// across all TestEnemy objects.
        /// </summary>
        public static int CurrentId;
        
        private List<int> _data;
        
        /// <summary>
        /// A Zenject pool, so instances are reused after despawning instead of being rebuilt.
        /// </summary>
        public class Pool : MemoryPool<TestEnemy>
        {
        }
        
        public TestEnemy()
        {
            Id = CurrentId++;
            // Make the enemy slightly large to demonstrate the memory pooling features
            _data = Enumerable.Range(0, 10000).ToList();
        }

        public int Id
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }
    }
    
    public class TransientMessagePool : MonoMemoryPool<TransientMessage>
    {
        /// <summary>
        /// Zenject calls this once, when a new instance is made. The OnEnd callback therefore stays
        /// on the item through later spawns, and invoking it despawns the item back into this pool.
        /// </summary>
        protected override void OnCreated(TransientMessage item)
        {
            item.OnEnd = () =>
            {
                Despawn(item);
            };
        }
    }
   
}
