// Stand-in for Zenject's generic binder returned by Bind<TContract>(): adds To<TConcrete>() and FromInstance.
namespace Zenject
{
    /// <summary>
    /// Typed binder that puts a type or a fixed instance on the shared binding.
    /// </summary>
    public class ConcreteBinderGeneric<TContract> : ConcreteBinderNonGeneric
    {
        internal ConcreteBinderGeneric(Binding binding) : base(binding)
        {
        }

        public ConcreteBinderGeneric<TContract> To<TConcrete>() where TConcrete : TContract
        {
            To(typeof(TConcrete));
            return this;
        }

        public ConcreteBinderNonGeneric FromInstance(TContract instance)
        {
            Binding.Instance = instance;
            return From(BindingSource.Instance, null);
        }
    }
}
