// Stand-in for Zenject's DiContainer: holds the bindings, builds instances (constructor arguments, then [Inject] fields,
// properties and methods, public or not, base classes first), shares one instance per concrete type for AsSingle, and
// asks its parent container for what it doesn't bind itself. A cycle may pass through an [Inject] member, not through
// constructors alone: a member whose resolution meets a type still being constructed is filled once that construction ends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Zenject
{
    public partial class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly ConditionalWeakTable<object, object> s_injected = new ConditionalWeakTable<object, object>();
        private static readonly Dictionary<Type, MemberInfo[]> s_injectMembers = new Dictionary<Type, MemberInfo[]>();

        private readonly DiContainer _parent;
        private readonly Dictionary<Type, List<Binding>> _bindings = new Dictionary<Type, List<Binding>>();
        private readonly List<Binding> _allBindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        private readonly HashSet<Type> _underConstruction = new HashSet<Type>();
        private readonly List<KeyValuePair<object, MemberInfo>> _deferred = new List<KeyValuePair<object, MemberInfo>>();

        public DiContainer() : this(null)
        {
        }

        internal DiContainer(DiContainer parent)
        {
            _parent = parent;
            Bind<DiContainer>().FromInstance(this);
        }

        // ---- binding ----

        public ConcreteBinderGeneric<TContract> Bind<TContract>()
        {
            // Like the other Bind calls, this only adds a binding; resolving such a contract later
            // gives the first binding made, because Resolve takes list[0], whereas Zenject throws
            // when more than one binding matches a single Resolve.
            return new ConcreteBinderGeneric<TContract>(AddBinding(new Binding(typeof(TContract), typeof(TContract))));
        }

        public ConcreteBinderNonGeneric Bind(Type contractType)
        {
            return new ConcreteBinderNonGeneric(AddBinding(new Binding(contractType, contractType)));
        }

        public ConcreteBinderNonGeneric BindInterfacesAndSelfTo<T>()
        {
            Type[] contracts = new[] { typeof(T) }.Concat(typeof(T).GetInterfaces()).ToArray();
            return new ConcreteBinderNonGeneric(AddBinding(new Binding(typeof(T), contracts)));
        }

        /// <summary>
        /// TValue takes no part here: only TFactory is bound, as a single, while Zenject's
        /// BindFactory also sets up how the factory makes its TValue.
        /// </summary>
        public ConcreteBinderNonGeneric BindFactory<TValue, TFactory>() where TFactory : Factory<TValue>
        {
            return Bind<TFactory>().AsSingle();
        }

        public MemoryPoolBinder BindMemoryPool<TItem, TPool>() where TPool : MemoryPool<TItem>
        {
            Binding pool = AddBinding(new Binding(typeof(TPool), typeof(TPool)));
            pool.Single = true;
            pool.Item = new Binding(typeof(TItem), typeof(TItem));
            return new MemoryPoolBinder(pool);
        }

        private Binding AddBinding(Binding binding)
        {
            _allBindings.Add(binding);
            foreach (Type contract in binding.Contracts)
            {
                List<Binding> list;
                if (!_bindings.TryGetValue(contract, out list))
                {
                    list = new List<Binding>();
                    _bindings[contract] = list;
                }
                list.Add(binding);
            }
            return binding;
        }

        // ---- resolving ----

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(typeof(TContract));
        }

        internal object Resolve(Type contractType)
        {
            for (DiContainer c = this; c != null; c = c._parent)
            {
                List<Binding> list;
                if (c._bindings.TryGetValue(contractType, out list))
                {
                    // The nearest container that binds the contract wins, and within it the first
                    // binding added, even when several match; Zenject throws for a single Resolve
                    // that finds more than one match.
                    return c.Produce(list[0]);
                }
            }
            throw new ZenjectException("Unable to resolve " + contractType + ": nothing is bound to it");
        }

        private bool CanResolve(Type contractType)
        {
            for (DiContainer c = this; c != null; c = c._parent)
            {
                if (c._bindings.ContainsKey(contractType)) return true;
            }
            return false;
        }

        // Resolves every binding marked NonLazy (done once the installers have run).
        internal void ResolveNonLazy()
        {
            foreach (Binding binding in _allBindings.Where(b => b.NonLazy).ToArray())
            {
                Produce(binding);
            }
        }

        private object Produce(Binding binding)
        {
            object instance;
            if (binding.Source == BindingSource.Instance)
            {
                Inject(binding.Instance);
                return binding.Instance;
            }
            if (binding.Single && _singletons.TryGetValue(binding.Concrete, out instance))
            {
                return instance;
            }
            if (!_underConstruction.Add(binding.Concrete))
            {
                throw new CircularDependencyException("Circular dependency: " + binding.Concrete + " needs itself to be built");
            }
            Action afterInject;
            try
            {
                instance = Create(binding, out afterInject);
            }
            catch
            {
                if (_underConstruction.Count == 1)
                {
                    _deferred.Clear();
                }
                throw;
            }
            finally
            {
                _underConstruction.Remove(binding.Concrete);
            }
            if (binding.Single)
            {
                _singletons[binding.Concrete] = instance;
            }
            Inject(instance);
            if (afterInject != null)
            {
                afterInject();
            }
            var pool = instance as IMemoryPoolSetup;
            if (pool != null && binding.Item != null)
            {
                pool.Setup(() => Produce(binding.Item), binding.InitialSize);
            }
            if (_underConstruction.Count == 0)
            {
                InjectDeferred();
            }
            return instance;
        }

        // Makes the instance a binding asks for, without its [Inject] members; afterInject runs once they are filled.
        private object Create(Binding binding, out Action afterInject)
        {
            afterInject = null;
            if (binding.Source == BindingSource.New)
            {
                return Construct(binding.Concrete);
            }
            return CreateFromEngine(binding, out afterInject);
        }

        private object Construct(Type type)
        {
            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException("Cannot build " + type + ": it is abstract; bind it To a concrete type");
            }
            if (typeof(UnityEngine.Object).IsAssignableFrom(type))
            {
                throw new ZenjectException("Cannot build " + type + " with new: bind it From a resource, prefab or GameObject");
            }
            ConstructorInfo[] ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            ConstructorInfo ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute), false))
                ?? ctors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? ctors.OrderBy(c => c.GetParameters().Length).First();
            object[] args = ctor.GetParameters().Select(p => ResolveParameter(p, type)).ToArray();
            try
            {
                return ctor.Invoke(args);
            }
            catch (TargetInvocationException e)
            {
                throw new ZenjectException("The constructor of " + type + " failed: " + e.InnerException.Message, e.InnerException);
            }
        }

        private object ResolveParameter(ParameterInfo parameter, Type owner)
        {
            if (!CanResolve(parameter.ParameterType) && parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }
            try
            {
                return Resolve(parameter.ParameterType);
            }
            catch (ZenjectException e)
            {
                throw new ZenjectException(e.Message + "\n  while building " + owner + " (argument " + parameter.Name + ")", e);
            }
        }

        // ---- injection ----

        // Fills the [Inject] members of an object built elsewhere, once per object.
        internal void Inject(object injectable)
        {
            if (injectable == null) return;
            object unused;
            if (s_injected.TryGetValue(injectable, out unused)) return;
            s_injected.Add(injectable, null);
            Type type = injectable.GetType();
            foreach (MemberInfo member in InjectMembersOf(type))
            {
                try
                {
                    InjectMember(injectable, member);
                }
                catch (ZenjectException e)
                {
                    if (_underConstruction.Count > 0 && IsCircular(e))
                    {
                        _deferred.Add(new KeyValuePair<object, MemberInfo>(injectable, member));
                        continue;
                    }
                    throw new ZenjectException(e.Message + "\n  while injecting " + type + "." + member.Name, e);
                }
            }
        }

        private void InjectMember(object injectable, MemberInfo member)
        {
            var field = member as FieldInfo;
            var property = member as PropertyInfo;
            var method = member as MethodInfo;
            if (field != null)
            {
                field.SetValue(injectable, Resolve(field.FieldType));
            }
            else if (property != null)
            {
                SetProperty(injectable, property, Resolve(property.PropertyType));
            }
            else
            {
                object[] args = method.GetParameters().Select(p => ResolveParameter(p, injectable.GetType())).ToArray();
                method.Invoke(injectable, args);
            }
        }

        // Fills the members put off by Inject, once no construction is under way.
        private void InjectDeferred()
        {
            while (_deferred.Count > 0)
            {
                KeyValuePair<object, MemberInfo>[] deferred = _deferred.ToArray();
                _deferred.Clear();
                foreach (KeyValuePair<object, MemberInfo> entry in deferred)
                {
                    try
                    {
                        InjectMember(entry.Key, entry.Value);
                    }
                    catch (ZenjectException e)
                    {
                        throw new ZenjectException(e.Message + "\n  while injecting " + entry.Key.GetType() + "." + entry.Value.Name, e);
                    }
                }
            }
        }

        private static bool IsCircular(Exception e)
        {
            for (; e != null; e = e.InnerException)
            {
                if (e is CircularDependencyException) return true;
            }
            return false;
        }

        private sealed class CircularDependencyException : ZenjectException
        {
            public CircularDependencyException(string message) : base(message)
            {
            }
        }

        private static void SetProperty(object target, PropertyInfo property, object value)
        {
            MethodInfo setter = property.GetSetMethod(true);
            if (setter != null)
            {
                setter.Invoke(target, new[] { value });
                return;
            }
            FieldInfo backing = property.DeclaringType.GetField("<" + property.Name + ">k__BackingField", Members);
            if (backing == null)
            {
                throw new ZenjectException("[Inject] property " + property.DeclaringType + "." + property.Name + " has no setter");
            }
            backing.SetValue(target, value);
        }

        // The [Inject] members of a type: fields and properties, base classes first, then methods, base classes first.
        private static MemberInfo[] InjectMembersOf(Type type)
        {
            lock (s_injectMembers)
            {
                MemberInfo[] members;
                if (s_injectMembers.TryGetValue(type, out members)) return members;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Insert(0, t);
                }
                var found = new List<MemberInfo>();
                foreach (Type t in chain)
                {
                    found.AddRange(t.GetFields(Members).Where(f => f.IsDefined(typeof(InjectAttribute), false)));
                    found.AddRange(t.GetProperties(Members).Where(p => p.IsDefined(typeof(InjectAttribute), false)));
                }
                foreach (Type t in chain)
                {
                    found.AddRange(t.GetMethods(Members).Where(m => m.IsDefined(typeof(InjectAttribute), false)));
                }
                members = found.ToArray();
                s_injectMembers[type] = members;
                return members;
            }
        }
    }
}
