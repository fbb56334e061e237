// Stand-in for Zenject: the project context, the scene context and ZenjectSceneLoader.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    /// <summary>
    /// The root container, made on first use from the "ProjectContext" prefab of Resources (or an empty object) and
    /// kept across scene loads. Destroying its object (Player.Reset does) disposes it; the next use makes a new one.
    /// </summary>
    public class ProjectContext : MonoBehaviour
    {
        private static ProjectContext _instance;

        /// <summary>The installers to run; when empty, the MonoInstallers on this object.</summary>
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public static ProjectContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    Create();
                }
                return _instance;
            }
        }

        private static void Create()
        {
            var container = new DiContainer();
            var prefab = Resources.Load<GameObject>("ProjectContext");
            Action activate;
            var contextObject = prefab != null
                ? container.CopyPrefab(prefab, null, out activate)
                : ((Component)container.NewComponentOnNewGameObject(typeof(ProjectContext), null, new(), out activate)).gameObject;
            _instance = contextObject.GetComponent<ProjectContext>();
            if (_instance == null)
            {
                _instance = contextObject.AddComponent<ProjectContext>();
            }
            _instance.Container = container;
            container.Install(contextObject, _instance.Installers);
            activate();
            container.Start();
        }

        private void Update()
        {
            Container?.Tick();
        }

        private void OnDestroy()
        {
            Container?.Dispose();
            SceneContext.ExtraBindingsForNextScene = null;
        }
    }

    /// <summary>
    /// Placed in a scene's content: before the other objects of the scene wake, makes the scene's container (a child
    /// of the project's), runs its installers, injects every MonoBehaviour of the active scene, then starts it.
    /// The container goes away with this object when the scene unloads.
    /// </summary>
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        internal static Action<DiContainer> ExtraBindingsForNextScene;

        /// <summary>The installers to run; when empty, the MonoInstallers on this object.</summary>
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            var extraBindings = ExtraBindingsForNextScene;
            ExtraBindingsForNextScene = null;
            Container = new DiContainer(ProjectContext.Instance.Container);
            extraBindings?.Invoke(Container);
            Container.Install(gameObject, Installers);
            foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Container.InjectGameObject(root);
            }
            Container.Start();
        }

        private void Update()
        {
            Container?.Tick();
        }

        private void OnDestroy()
        {
            Container?.Dispose();
        }
    }

    public class ZenjectSceneLoader
    {
        /// <summary>Loads the scene; extraBindings runs on its container before its installers.</summary>
        public void LoadScene(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Single, Action<DiContainer> extraBindings = null)
        {
            SceneContext.ExtraBindingsForNextScene = extraBindings;
            SceneManager.LoadScene(sceneName, loadMode);
        }
    }
}
