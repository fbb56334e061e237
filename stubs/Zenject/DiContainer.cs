// Stand-in for Zenject: DiContainer, its bindings and reflection injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Arguments = System.Collections.Generic.List<(System.Type Type, object Value)>;

namespace Zenject
{
    public class ZenjectException : Exception
    {
        public ZenjectException(string message) : base(message)
        {
        }
    }

    public class DiContainer
    {
        private const BindingFlags DeclaredMembers =
            BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly DiContainer _parent;
        private readonly Dictionary<Type, List<Binding>> _bindings = new Dictionary<Type, List<Binding>>();
        private readonly List<Binding> _allBindings = new List<Binding>();
        private readonly List<ITickable> _tickables = new List<ITickable>();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();
        internal readonly Dictionary<Type, object> Singletons = new Dictionary<Type, object>();

        /// <summary>A container without a parent is the project's: its new root objects are kept across scene loads.</summary>
        public DiContainer(DiContainer parent = null)
        {
            _parent = parent;
            Bind<DiContainer>().FromInstance(this);
            Bind<ZenjectSceneLoader>().AsSingle();
        }

        public Binding Bind<TContract>()
        {
            return Bind(typeof(TContract));
        }

        public Binding Bind(params Type[] contractTypes)
        {
            var binding = new Binding(this, contractTypes[0]);
            _allBindings.Add(binding);
            foreach (var type in contractTypes)
            {
                if (!_bindings.TryGetValue(type, out var list))
                {
                    _bindings[type] = list = new List<Binding>();
                }
                list.Add(binding);
            }
            return binding;
        }

        public Binding BindInterfacesTo<T>()
        {
            return Bind(typeof(T).GetInterfaces()).To<T>();
        }

        public Binding BindInterfacesAndSelfTo<T>()
        {
            return Bind(typeof(T).GetInterfaces().Append(typeof(T)).ToArray()).To<T>();
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public object Resolve(Type type)
        {
            return TryResolve(type) ?? throw new ZenjectException($"Unable to resolve '{type}': it is not bound.");
        }

        public T TryResolve<T>() where T : class
        {
            return (T)TryResolve(typeof(T));
        }

        public object TryResolve(Type type)
        {
            return FindBinding(type)?.GetInstance();
        }

        private Binding FindBinding(Type type)
        {
            for (var container = this; container != null; container = container._parent)
            {
                if (container._bindings.TryGetValue(type, out var list))
                {
                    // With several bindings for one type, the first one made wins, and the search
                    // stops at the nearest container that has any; Zenject's Resolve throws when
                    // it finds more than one match.
                    return list[0];
                }
            }
            return null;
        }

        public T Instantiate<T>(IEnumerable<object> extraArgs = null)
        {
            return (T)Instantiate(typeof(T), extraArgs);
        }

        public object Instantiate(Type type, IEnumerable<object> extraArgs = null)
        {
            return Instantiate(type, ToArguments(extraArgs));
        }

        internal object Instantiate(Type type, Arguments arguments)
        {
            var instance = Construct(type, arguments);
            Inject(instance, arguments);
            return instance;
        }

        /// <summary>Adds T to the object; Awake of T has run before the injection when the object is active.</summary>
        public T InstantiateComponent<T>(GameObject gameObject, IEnumerable<object> extraArgs = null) where T : Component
        {
            var component = gameObject.AddComponent<T>();
            Inject(component, ToArguments(extraArgs));
            return component;
        }

        public T InstantiateComponentOnNewGameObject<T>(string name = null) where T : Component
        {
            var component = (T)NewComponentOnNewGameObject(typeof(T), name, new Arguments(), out var activate);
            activate();
            return component;
        }

        public GameObject InstantiatePrefab(GameObject prefab, Transform parent = null)
        {
            var copy = CopyPrefab(prefab, parent, out var activate);
            activate();
            return copy;
        }

        public T InstantiatePrefabForComponent<T>(GameObject prefab, Transform parent = null)
        {
            return InstantiatePrefab(prefab, parent).GetComponentInChildren<T>(true);
        }

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (var behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true))
            {
                Inject(behaviour);
            }
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs = null)
        {
            Inject(injectable, ToArguments(extraArgs));
        }

        internal void Inject(object injectable, Arguments arguments)
        {
            var hierarchy = new Stack<Type>();
            for (var type = injectable.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                hierarchy.Push(type);
            }
            foreach (var type in hierarchy)
            {
                foreach (var field in type.GetFields(DeclaredMembers).Where(IsInjected))
                {
                    field.SetValue(injectable, Value(field.FieldType, arguments, field));
                }
                foreach (var property in type.GetProperties(DeclaredMembers).Where(IsInjected))
                {
                    property.SetValue(injectable, Value(property.PropertyType, arguments, property));
                }
                foreach (var method in type.GetMethods(DeclaredMembers).Where(IsInjected))
                {
                    method.Invoke(injectable, Parameters(method.GetParameters(), arguments, false)
                        ?? throw new ZenjectException($"Unable to resolve the parameters of {type}.{method.Name}."));
                }
            }
        }

        private static bool IsInjected(MemberInfo member)
        {
            return member.IsDefined(typeof(InjectAttribute), false);
        }

        private static Arguments ToArguments(IEnumerable<object> extraArgs)
        {
            return (extraArgs ?? Enumerable.Empty<object>()).Where(a => a != null).Select(a => (a.GetType(), a)).ToList();
        }

        private object Value(Type type, Arguments arguments, MemberInfo member)
        {
            // A List<T> member is filled only from extra arguments or from a binding of that list
            // type itself; Zenject fills such a member with every instance bound to T.
            var index = arguments.FindIndex(a => type.IsAssignableFrom(a.Type));
            if (index >= 0)
            {
                return arguments[index].Value;
            }
            return TryResolve(type) ?? throw new ZenjectException(
                $"Unable to resolve '{type}' for {member.DeclaringType}.{member.Name}: it is not bound.");
        }

        /// <summary>Extra arguments first (each used once, matched by type), then bindings, then default values; null when a parameter cannot be filled.</summary>
        private object[] Parameters(ParameterInfo[] parameters, Arguments arguments, bool checkOnly)
        {
            var unused = new Arguments(arguments);
            var values = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var type = parameters[i].ParameterType;
                var index = unused.FindIndex(a => type.IsAssignableFrom(a.Type));
                if (index >= 0)
                {
                    values[i] = unused[index].Value;
                    unused.RemoveAt(index);
                }
                else if (FindBinding(type) != null)
                {
                    values[i] = checkOnly ? null : Resolve(type);
                }
                else if (parameters[i].HasDefaultValue)
                {
                    values[i] = parameters[i].DefaultValue;
                }
                else
                {
                    return null;
                }
            }
            return values;
        }

        /// <summary>The [Inject] constructor, else the public one with the most parameters that can all be filled.</summary>
        private object Construct(Type type, Arguments arguments)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException($"'{type}' is a component: bind it from a prefab or a new GameObject.");
            }
            var constructors = type.GetConstructors()
                .OrderByDescending(IsInjected)
                .ThenByDescending(c => c.GetParameters().Length);
            foreach (var constructor in constructors)
            {
                if (Parameters(constructor.GetParameters(), arguments, true) != null)
                {
                    return constructor.Invoke(Parameters(constructor.GetParameters(), arguments, false));
                }
            }
            throw new ZenjectException($"No constructor of '{type}' can be filled from the bindings.");
        }

        internal object NewComponentOnNewGameObject(Type type, string name, Arguments arguments, out Action activate)
        {
            var gameObject = new GameObject(name ?? type.Name);
            gameObject.SetActive(false);
            KeepIfProject(gameObject);
            var component = gameObject.AddComponent(type);
            activate = () =>
            {
                Inject(component, arguments);
                gameObject.SetActive(true);
            };
            return component;
        }

        /// <summary>
        /// Copies the prefab under a parent that is inactive for the time of the copy, so that nothing of the copy
        /// wakes before activate() injects it and gives it the prefab's active state.
        /// </summary>
        internal GameObject CopyPrefab(GameObject prefab, Transform parent, out Action activate)
        {
            var holder = new GameObject("ZenjectPrefabHolder");
            holder.SetActive(false);
            var copy = Object.Instantiate(prefab, holder.transform);
            var active = copy.activeSelf;
            copy.SetActive(false);
            copy.transform.SetParent(parent, false);
            Object.DestroyImmediate(holder);
            KeepIfProject(copy);
            activate = () =>
            {
                InjectGameObject(copy);
                copy.SetActive(active);
            };
            return copy;
        }

        private void KeepIfProject(GameObject gameObject)
        {
            if (_parent == null && gameObject.transform.parent == null)
            {
                Object.DontDestroyOnLoad(gameObject);
            }
        }

        internal void Install(GameObject contextObject, List<MonoInstaller> installers)
        {
            foreach (var installer in installers.Count > 0 ? installers.ToArray() : contextObject.GetComponents<MonoInstaller>())
            {
                installer.Install(this);
            }
        }

        /// <summary>Creates the NonLazy bindings and this container's tickables and disposables, then initializes.</summary>
        internal void Start()
        {
            foreach (var binding in _allBindings.Where(b => b.IsNonLazy).ToList())
            {
                binding.GetInstance();
            }
            var initializables = OwnInstances<IInitializable>();
            _tickables.AddRange(OwnInstances<ITickable>());
            _disposables.AddRange(OwnInstances<IDisposable>());
            foreach (var initializable in initializables)
            {
                initializable.Initialize();
            }
        }

        private List<T> OwnInstances<T>()
        {
            return _bindings.TryGetValue(typeof(T), out var list)
                ? list.ToList().Select(b => (T)b.GetInstance()).Distinct().ToList()
                : new List<T>();
        }

        internal void Tick()
        {
            foreach (var tickable in _tickables.ToArray())
            {
                tickable.Tick();
            }
        }

        internal void Dispose()
        {
            _tickables.Clear();
            for (var i = _disposables.Count - 1; i >= 0; i--)
            {
                _disposables[i].Dispose();
            }
            _disposables.Clear();
        }

        public class Binding
        {
            private enum Scope
            {
                Transient,
                Single
            }

            private readonly DiContainer _container;
            private Type _concrete;
            private Scope _scope;
            private object _instance;
            private GameObject _prefab;
            private bool _onNewGameObject;
            private bool _fromInstance;

            internal Binding(DiContainer container, Type concrete)
            {
                _container = container;
                _concrete = concrete;
            }

            internal bool IsNonLazy { get; private set; }

            public Binding To<TConcrete>()
            {
                _concrete = typeof(TConcrete);
                return this;
            }

            public Binding FromInstance(object instance)
            {
                _instance = instance;
                _fromInstance = true;
                return this;
            }

            public Binding FromComponentInNewPrefab(GameObject prefab)
            {
                _prefab = prefab;
                return this;
            }

            public Binding FromNewComponentOnNewGameObject()
            {
                _onNewGameObject = true;
                return this;
            }

            public Binding AsSingle()
            {
                _scope = Scope.Single;
                return this;
            }

            public Binding NonLazy()
            {
                IsNonLazy = true;
                return this;
            }

            /// <summary>The instance is stored before it is injected, so that [Inject] members may refer back to it.</summary>
            internal object GetInstance()
            {
                if (_fromInstance || _instance != null)
                {
                    return _instance;
                }
                if (_scope == Scope.Single && _container.Singletons.TryGetValue(_concrete, out var single))
                {
                    return single;
                }
                object instance;
                Action finish;
                if (_prefab != null)
                {
                    var copy = _container.CopyPrefab(_prefab, null, out finish);
                    instance = copy.GetComponentsInChildren<Component>(true).FirstOrDefault(c => _concrete.IsInstanceOfType(c))
                        ?? throw new ZenjectException($"The prefab '{_prefab.name}' has no '{_concrete}'.");
                }
                else if (_onNewGameObject)
                {
                    instance = _container.NewComponentOnNewGameObject(_concrete, null, new Arguments(), out finish);
                }
                else
                {
                    instance = _container.Construct(_concrete, new Arguments());
                    finish = () => _container.Inject(instance, new Arguments());
                }
                if (_scope == Scope.Single)
                {
                    _container.Singletons[_concrete] = instance;
                }
                finish();
                return instance;
            }
        }
    }
}
