// Stand-in for the Unity engine: SceneManager and Scene (a scene's content comes from Player.RegisterScene).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly SceneData Data;
        internal Scene(SceneData data) { Data = data; }
        public string name => Data?.Name;
        public int buildIndex => Data?.BuildIndex ?? -1;
        public bool isLoaded => Data != null && Data.Loaded;
        public bool IsValid() => Data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var data = Data;
            return Engine.Live.Where(go => go._scene == data && go.transform._parent == null).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.Data == b.Data;
        public static bool operator !=(Scene a, Scene b) => a.Data != b.Data;
        public bool Equals(Scene other) => Data == other.Data;
        public override bool Equals(object other) => other is Scene s && Equals(s);
        public override int GetHashCode() => Data?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        public static int sceneCount => 1;
        public static int sceneCountInBuildSettings => Player.Scenes.Count;
        public static Scene GetActiveScene() => new Scene(Engine.ActiveScene);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadSceneAsync(sceneName, mode);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex >= 0 && sceneBuildIndex < Player.Scenes.Count) LoadScene(Player.Scenes[sceneBuildIndex].name, mode);
            else Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded.");
        }

        /// <summary>Takes effect at the start of the next frame, as in Unity.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var index = Player.Scenes.FindIndex(s => s.name == sceneName || s.name.EndsWith("/" + sceneName));
            if (index < 0)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var operation = new AsyncOperation();
            Player.PendingLoads.Add(() =>
            {
                Engine.LoadScene(Player.Scenes[index].name, index, Player.Scenes[index].build);
                operation.Complete();
            });
            return operation;
        }

        internal static void RaiseLoaded(Scene scene) => Invoke(sceneLoaded, a => a(scene, LoadSceneMode.Single));
        internal static void RaiseUnloaded(Scene scene) => Invoke(sceneUnloaded, a => a(scene));
        internal static void RaiseActiveChanged(Scene previous, Scene next) => Invoke(activeSceneChanged, a => a(previous, next));

        private static void Invoke<T>(T handlers, Action<T> call) where T : Delegate
        {
            if (handlers == null) return;
            foreach (T handler in handlers.GetInvocationList())
            {
                try
                {
                    call(handler);
                }
                catch (Exception exception)
                {
                    Engine.Report(exception);
                }
            }
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }
}
