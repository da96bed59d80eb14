// Stand-in for Zenject's memory pool binder returned by BindMemoryPool: sizes the pool; the From…/UnderTransformGroup calls say how its items are made.
namespace Zenject
{
    public class MemoryPoolBinder : ConcreteBinderNonGeneric
    {
        private readonly Binding _pool;

        internal MemoryPoolBinder(Binding pool) : base(pool.Item)
        {
            _pool = pool;
        }

        public MemoryPoolBinder WithInitialSize(int size)
        {
            _pool.InitialSize = size;
            return this;
        }

        // The pools here always grow one item at a time when spawned empty.
        public MemoryPoolBinder ExpandByOneAtATime()
        {
            return this;
        }
    }
}
