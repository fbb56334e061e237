// Test content, the engine's part: the project context with a test installer, its prefabs (popup camera, load screen),
// popup prefabs at the paths PopupConfig names, buttons and scenes. The game's classes and data come from src/.
using System;
using System.Collections.Generic;
using System.Reflection;
using Advertisment;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

public static class Scenes
{
    public static DiContainer Container => ProjectContext.Instance.Container;
    public static PopupManager PopupManager => Container.Resolve<PopupManager>();
    public static LevelChanger LevelChanger => Container.Resolve<LevelChanger>();
    public static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>A fresh engine with the project context: PopupManager, LevelChanger, LoadscreenManager, an ads record.</summary>
    public static void Start()
    {
        Player.Reset();
        var popupCamera = Player.Prefab(null, root =>
        {
            var dummy = Child(root.transform, "PopupDummy").AddComponent<PopupDummy>();
            var dim = dummy.gameObject.AddComponent<tk2dSprite>();
            dim.color = new Color(0f, 0f, 0f, 0f);
            Set(dummy, "_dummySprite", dim);
            Set(dummy, "_collider", dummy.gameObject.AddComponent<BoxCollider>());
            Set(root.AddComponent<PopupManager>(), "_popupDummy", dummy);
        });
        var loadScreen = Player.Prefab(null, root =>
        {
            var screen = Child(root.transform, "Screen");
            screen.SetActive(false);
            var image = screen.AddComponent<LoadScreenRandomImage>();
            Set(image, "sprite", screen.AddComponent<tk2dSprite>());
            Set(image, "variants", new List<string> { "loadscreen_1", "loadscreen_2", "loadscreen_3" });
            Set(root.AddComponent<LoadscreenManager>(), "_screen", screen);
        });
        Player.Prefab("ProjectContext", root =>
        {
            root.AddComponent<ProjectContext>();
            var installer = root.AddComponent<TestInstaller>();
            installer.PopupCamera = popupCamera;
            installer.LoadScreen = loadScreen;
        });
    }

    /// <summary>Registers a scene: its SceneContext with CommonInstaller (the back button prefab), then the content.</summary>
    public static void Scene(LevelId level, Action build = null)
    {
        var backButton = Player.Prefab(null, root => root.AddComponent<BackButtonController>());
        Player.RegisterScene(level.ToString(), () =>
        {
            var context = new GameObject("SceneContext");
            context.AddComponent<SceneContext>();
            Set(context.AddComponent<CommonInstaller>(), "backButtonControllerPrefab", backButton);
            build?.Invoke();
        });
    }

    /// <summary>Loads the level through LevelChanger, without load screen, and runs until it stands.</summary>
    public static void Load(LevelId level)
    {
        LevelChanger.StartLoadLevel(level, false);
        Player.RunFrames(2);
    }

    /// <summary>A popup prefab at the path of its PopupConfig entry; a window gets its "Window" child.</summary>
    public static void Popup<T>(PopupId popupId, Action<T, Transform> build = null) where T : PopupScreen
    {
        Player.Prefab(new PopupDictionary().GetObject(popupId).PrefabPath, root =>
        {
            var popup = root.AddComponent<T>();
            var window = Child(root.transform, "Window").transform;
            if (popup is PopupScreenWindow)
            {
                Set(popup, "_window", window);
            }
            build?.Invoke(popup, window);
        });
    }

    /// <summary>A button at a point (a tap there clicks it): collider, tk2dUIItem, then the button component.</summary>
    public static T Button<T>(Vector2 point, Transform parent = null) where T : Component
    {
        var button = Child(parent, typeof(T).Name);
        button.transform.position = point;
        button.AddComponent<BoxCollider>();
        button.AddComponent<tk2dUIItem>();
        return button.AddComponent<T>();
    }

    public static GameObject Child(Transform parent, string name)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent, false);
        return child;
    }

    /// <summary>Sets a serialized field, private ones of base classes too, as the inspector would.</summary>
    public static void Set(object target, string field, object value)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                info.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    public static object Get(object target, string field)
    {
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                return info.GetValue(target);
            }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
}

/// <summary>The test project context: binds what the popup and level classes need, as GlobalInstaller does.</summary>
public class TestInstaller : MonoInstaller
{
    public GameObject PopupCamera;
    public GameObject LoadScreen;

    public override void InstallBindings()
    {
        Container.Bind<PopupManager>().FromComponentInNewPrefab(PopupCamera).AsSingle();
        Container.Bind<LevelChanger>().AsSingle();
        Container.Bind<LoadscreenManager>().FromComponentInNewPrefab(LoadScreen).AsSingle();
        Container.Bind<IAdsService>().To<AdsRecord>().AsSingle();
        Container.BindInterfacesAndSelfTo<BackButtonController>().AsSingle();
    }
}

/// <summary>Records what the game asks of the ads service (the ads issue brings the real one).</summary>
public class AdsRecord : IAdsService
{
    public int Shown;
    public bool IsNeedAdsOnLoad { get; set; }
    public bool ShowInterstitialAd() => ++Shown > 0;
    public bool ShowRewardAd() => ++Shown > 0;
    public bool ShowInterstitialRewardAd() => ++Shown > 0;
}
