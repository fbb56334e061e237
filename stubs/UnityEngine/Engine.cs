// Stand-in for the Unity engine: the core behind the public API (live objects, scenes, lifecycle calls, destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string Name;
        public int BuildIndex;
        public bool Loaded = true;
    }

    internal static class Engine
    {
        internal sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Name;
            public MethodInfo Method;
            public float Due;
            public float Rate;
        }

        private const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static readonly List<GameObject> Live = new List<GameObject>();
        public static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        public static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        public static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
        public static readonly List<(Object target, float time)> PendingDestroys = new List<(Object, float)>();
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        public static SceneData ActiveScene = new SceneData { Name = "", BuildIndex = -1 };
        public static readonly SceneData DontDestroyScene = new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1 };
        public static int HoldLifecycle;
        public static int BuildingAsset;

        public static void Created(GameObject go)
        {
            if (BuildingAsset > 0) return;
            go._scene = ActiveScene;
            Live.Add(go);
        }

        public static void SetScene(GameObject go, SceneData scene)
        {
            if (go._scene == null || scene == null) return;
            go._scene = scene;
            foreach (Transform child in go.transform) SetScene(child.gameObject, scene);
        }

        private static readonly Dictionary<Type, int> _orders = new Dictionary<Type, int>();

        public static int Order(MonoBehaviour behaviour)
        {
            var type = behaviour.GetType();
            lock (_orders)
            {
                // Only [DefaultExecutionOrder] sets the order here, so the Script Execution Order
                // from Unity's project settings has no effect.
                if (!_orders.TryGetValue(type, out var order)) _orders[type] = order = type.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
                return order;
            }
        }

        /// <summary>Brings the lifecycle of a subtree in line with its activeInHierarchy.</summary>
        public static void Refresh(GameObject go)
        {
            if (go._scene == null || go._destroyed) return;
            var now = go.activeInHierarchy;
            if (now != go._lifeActive && (!now || HoldLifecycle == 0))
            {
                go._lifeActive = now;
                foreach (var behaviour in go._components.OfType<MonoBehaviour>().ToList())
                {
                    if (go._lifeActive != now) break;
                    if (now)
                    {
                        Awaken(behaviour);
                    }
                    else
                    {
                        Disable(behaviour);
                        foreach (var c in Coroutines.Where(c => c.Owner == behaviour).ToList()) c.Stop();
                    }
                }
            }
            foreach (var child in go.transform._children.ToList()) Refresh(child.gameObject);
        }

        /// <summary>After a scene build: wakes every held object, lowest [DefaultExecutionOrder] first.</summary>
        public static void WakeAll()
        {
            var objects = Live.Where(go => !go._lifeActive && go.activeInHierarchy).ToList();
            foreach (var go in objects) go._lifeActive = true;
            foreach (var behaviour in objects.SelectMany(go => go._components.OfType<MonoBehaviour>()).OrderBy(Order).ToList())
            {
                Awaken(behaviour);
            }
        }

        public static void Awaken(MonoBehaviour behaviour)
        {
            if (behaviour._destroyed || !behaviour._gameObject._lifeActive) return;
            if (!behaviour._awoken)
            {
                behaviour._awoken = true;
                var order = Order(behaviour);
                var index = Behaviours.FindLastIndex(b => Order(b) <= order);
                Behaviours.Insert(index + 1, behaviour);
                Send(behaviour, "Awake");
            }
            if (behaviour.m_Enabled && !behaviour._enabledCalled && !behaviour._destroyed && behaviour._gameObject._lifeActive)
            {
                behaviour._enabledCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour behaviour)
        {
            if (!behaviour._enabledCalled) return;
            behaviour._enabledCalled = false;
            Send(behaviour, "OnDisable");
        }

        public static void EnabledChanged(MonoBehaviour behaviour)
        {
            if (!behaviour._awoken || behaviour._destroyed || !behaviour._gameObject._lifeActive) return;
            if (behaviour.m_Enabled) Awaken(behaviour);
            else Disable(behaviour);
        }

        public static void DestroyNow(Object target)
        {
            if (target == null) return;
            if (target is GameObject go)
            {
                go._activeSelf = false;
                Refresh(go);
                var all = go.Descendants(true).ToList();
                foreach (var each in all)
                {
                    foreach (var behaviour in each._components.OfType<MonoBehaviour>().ToList()) Destroyed(behaviour);
                }
                go.transform.SetParentRaw(null);
                foreach (var each in all)
                {
                    Live.Remove(each);
                    each._destroyed = true;
                    foreach (var component in each._components) component._destroyed = true;
                }
                Prefabs.Where(p => p.Value == go).Select(p => p.Key).ToList().ForEach(k => Prefabs.Remove(k));
            }
            else if (target is Transform transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + transform.name + "'.");
            }
            else if (target is Component component)
            {
                if (component is MonoBehaviour behaviour)
                {
                    Disable(behaviour);
                    Destroyed(behaviour);
                }
                component._gameObject._components.Remove(component);
                component._destroyed = true;
            }
            else
            {
                target._destroyed = true;
            }
        }

        private static void Destroyed(MonoBehaviour behaviour)
        {
            foreach (var c in Coroutines.Where(c => c.Owner == behaviour).ToList()) c.Stop();
            Invokes.RemoveAll(i => i.Owner == behaviour);
            Behaviours.Remove(behaviour);
            if (behaviour._awoken && !behaviour._destroyed) Send(behaviour, "OnDestroy");
            behaviour._destroyed = true;
        }

        public static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            lock (_methods)
            {
                if (_methods.TryGetValue((type, name, parameters), out var cached)) return cached;
                MethodInfo found = null;
                for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(Methods).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                }
                return _methods[(type, name, parameters)] = found;
            }
        }

        /// <summary>Calls a message (Awake, Update, OnTriggerEnter...) if the behaviour declares it; exceptions are logged as Unity does.</summary>
        public static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            var method = FindMethod(behaviour.GetType(), message, arguments.Length);
            if (method == null) return;
            try
            {
                // Any message that returns an IEnumerator is started as a coroutine here, Update
                // included, while Unity refuses an Update written as a coroutine.
                if (method.Invoke(behaviour, arguments) is IEnumerator routine && !behaviour._destroyed && behaviour._gameObject.activeInHierarchy)
                {
                    behaviour.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException exception)
            {
                Report(exception.InnerException);
            }
        }

        public static void Report(Exception exception)
        {
            Player.Exceptions.Add(exception);
            Console.WriteLine(exception);
        }

        // ----- frame phases, driven by Player.RunFrames -----

        public static void ForEachBehaviour(string message, params object[] arguments)
        {
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (!behaviour._enabledCalled || behaviour._destroyed) continue;
                if (!behaviour._started)
                {
                    behaviour._started = true;
                    Send(behaviour, "Start");
                    if (!behaviour._enabledCalled || behaviour._destroyed) continue;
                }
                Send(behaviour, message, arguments);
            }
        }

        public static void ResumeCoroutines(Coroutine.Wait phase)
        {
            foreach (var coroutine in Coroutines.ToArray())
            {
                if (coroutine.Ready(phase)) coroutine.Step();
            }
        }

        public static void RunInvokes()
        {
            foreach (var entry in Invokes.OrderBy(i => i.Due).ToList())
            {
                while (Invokes.Contains(entry) && entry.Due <= Time.time)
                {
                    if (entry.Owner == null)
                    {
                        Invokes.Remove(entry);
                        break;
                    }
                    if (entry.Rate < 0f) Invokes.Remove(entry);
                    else entry.Due += Math.Max(entry.Rate, 1E-05f);
                    try
                    {
                        entry.Method.Invoke(entry.Owner, null);
                    }
                    catch (TargetInvocationException exception)
                    {
                        Report(exception.InnerException);
                    }
                    if (entry.Rate <= 0f) break;
                }
            }
        }

        public static void FlushDestroys()
        {
            var due = PendingDestroys.Where(p => p.time <= Time.time).ToList();
            PendingDestroys.RemoveAll(p => p.time <= Time.time);
            foreach (var pending in due) DestroyNow(pending.target);
        }

        /// <summary>LoadScene(name): destroys what is not DontDestroyOnLoad, builds the scene, wakes it, raises sceneLoaded.</summary>
        public static void LoadScene(string name, int buildIndex, Action build)
        {
            foreach (var go in Live.Where(go => go.transform._parent == null && go._scene != DontDestroyScene).ToList())
            {
                DestroyNow(go);
            }
            PendingDestroys.RemoveAll(p => p.target == null);
            ActiveScene.Loaded = false;
            ActiveScene = new SceneData { Name = name, BuildIndex = buildIndex };
            HoldLifecycle++;
            try
            {
                build();
            }
            catch (Exception exception)
            {
                Report(exception);
            }
            finally
            {
                HoldLifecycle--;
            }
            WakeAll();
            SceneManager.RaiseLoaded(new Scene(ActiveScene));
        }

        public static void Clear()
        {
            foreach (var go in Live.Where(go => go.transform._parent == null).ToList()) DestroyNow(go);
            foreach (var prefab in Prefabs.Values.ToList()) DestroyNow(prefab);
            Live.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            PendingDestroys.Clear();
            Prefabs.Clear();
            ActiveScene = new SceneData { Name = "", BuildIndex = -1 };
            HoldLifecycle = 0;
            BuildingAsset = 0;
        }
    }
}
