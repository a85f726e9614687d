// Stand-in for Zenject's DiContainer: bindings, lazy singletons and [Inject] member filling by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        private readonly HashSet<Type> _creating = new HashSet<Type>();
        private readonly ConditionalWeakTable<object, object> _injected = new ConditionalWeakTable<object, object>();

        public DiContainer()
        {
            Bind<DiContainer>().FromInstance(this);
            _injected.Add(this, null);
        }

        public Binder<T> Bind<T>()
        {
            var binding = new Binding { Contract = typeof(T), Impl = typeof(T) };
            _bindings.Add(binding);
            return new Binder<T>(binding);
        }

        public T Resolve<T>(object id = null)
        {
            return (T)Resolve(typeof(T), id);
        }

        public void Inject(object obj)
        {
            if (obj == null || obj.GetType().IsValueType || _injected.TryGetValue(obj, out _))
            {
                return;
            }
            _injected.Add(obj, null);
            // Only fields and properties are filled; [Inject] methods, which Zenject calls after
            // filling members, are not looked for.
            for (var type = obj.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Members))
                {
                    var inject = field.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                    {
                        field.SetValue(obj, Resolve(field.FieldType, inject.Id));
                    }
                }
                foreach (var property in type.GetProperties(Members))
                {
                    var inject = property.GetCustomAttribute<InjectAttribute>();
                    if (inject != null)
                    {
                        property.SetValue(obj, Resolve(property.PropertyType, inject.Id), BindingFlags.DoNotWrapExceptions, null, null, null);
                    }
                }
            }
        }

        public GameObject InstantiatePrefab(GameObject prefab)
        {
            // Instantiate has already run Awake on the copy's active behaviours before the loop
            // below injects them, so injected members are still unset inside Awake, unlike
            // Zenject, which injects a prefab's copy before its Awake runs.
            var copy = UnityEngine.Object.Instantiate(prefab);
            foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                for (var t = behaviour.transform; t != null; t = t.parent)
                {
                    if (t == copy.transform)
                    {
                        Inject(behaviour);
                        break;
                    }
                }
            }
            return copy;
        }

        private object Resolve(Type type, object id)
        {
            var found = _bindings.Where(b => b.Contract == type && Equals(b.Id, id)).ToList();
            var name = type.FullName + (id == null ? "" : $" with id '{id}'");
            if (found.Count != 1)
            {
                // Zenject reports these cases with a ZenjectException; this stub throws
                // InvalidOperationException instead.
                throw new InvalidOperationException(found.Count == 0 ? $"Zenject: no binding for {name}" : $"Zenject: {found.Count} bindings for {name}");
            }
            var binding = found[0];
            if (binding.HasInstance)
            {
                Inject(binding.Instance);
                return binding.Instance;
            }
            if (binding.Single && _singletons.TryGetValue(binding.Impl, out var single))
            {
                return single;
            }
            return Create(binding.Impl, binding.Single);
        }

        private object Create(Type type, bool single)
        {
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute))) ?? ctors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            if (type.IsAbstract || ctor == null)
            {
                throw new InvalidOperationException($"Zenject: cannot construct {type.FullName}; bind it To<> a concrete type or FromInstance");
            }
            if (!_creating.Add(type))
            {
                throw new InvalidOperationException($"Zenject: constructor cycle while creating {type.FullName}");
            }
            object instance;
            try
            {
                var args = ctor.GetParameters().Select(p => Resolve(p.ParameterType, p.GetCustomAttribute<InjectAttribute>()?.Id)).ToArray();
                instance = ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            finally
            {
                _creating.Remove(type);
            }
            if (single)
            {
                _singletons[type] = instance;
            }
            Inject(instance);
            return instance;
        }
    }

    internal class Binding
    {
        public Type Contract;
        public object Id;
        public Type Impl;
        public object Instance;
        public bool HasInstance;
        public bool Single;
    }

    public class Binder<T>
    {
        private readonly Binding _binding;

        internal Binder(Binding binding)
        {
            _binding = binding;
        }

        public Binder<T> To<TImpl>() where TImpl : T
        {
            _binding.Impl = typeof(TImpl);
            return this;
        }

        public Binder<T> WithId(object id)
        {
            _binding.Id = id;
            return this;
        }

        public Binder<T> FromInstance(object instance)
        {
            if (instance != null && !typeof(T).IsInstanceOfType(instance))
            {
                throw new ArgumentException($"Zenject: {instance.GetType().FullName} is not a {typeof(T).FullName}");
            }
            _binding.Instance = instance;
            _binding.HasInstance = true;
            return this;
        }

        public Binder<T> AsSingle()
        {
            _binding.Single = true;
            return this;
        }
    }
}
