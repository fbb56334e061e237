// Test content beyond the game's own start (GameContent): popup prefabs at the paths PopupConfig names, level loads.
// The project context is GameContent's: GlobalInstaller with its three prefabs. The game's classes and data come from src/.
using System;
using AppodealAds.Unity.Api;
using Assets.SimpleAndroidNotifications;
using Common.ContentService;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Zenject;

public static class Scenes
{
    public static DiContainer Container => ProjectContext.Instance.Container;
    public static PopupManager PopupManager => Container.Resolve<PopupManager>();
    public static LevelChanger LevelChanger => Container.Resolve<LevelChanger>();
    public static string ActiveScene => SceneManager.GetActiveScene().name;

    /// <summary>A fresh engine (prefs cleared unless kept: the ads consent then answered yes before) with the game's project context, the SDK records cleared.</summary>
    public static void Start(bool clearPrefs = true)
    {
        Player.Reset(clearPrefs);
        if (clearPrefs)
        {
            PlayerPrefs.SetInt("Advertisment.Consent", 1);
        }
        ClearRecords();
        GameContent.Project();
    }

    /// <summary>Destroys everything, clears the SDK records and switches, and gives back the errors logged before.</summary>
    public static Exception[] Stop()
    {
        var exceptions = Player.Exceptions.ToArray();
        Player.Reset();
        ClearRecords();
        ContentServiceInstaller.BuildType = BuildType.Freemium;
        GameController.BasementGameComplete = false;
        GameController.ProductsFromBasement.Clear();
        Games.Picnic.PicnicController.ResetProgress();
        return exceptions;
    }

    private static void ClearRecords()
    {
        Appodeal.Reset();
        StoreStandIn.Reset();
        AppMetrica.ReportedEvents.Clear();
        NotificationManager.Scheduled.Clear();
        NativeDialogs.Shown.Clear();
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
            var window = GameContent.Child(root.transform, "Window").transform;
            if (popup is PopupScreenWindow)
            {
                GameContent.Set(popup, "_window", window);
            }
            build?.Invoke(popup, window);
        });
    }

    /// <summary>The scene's main camera, ten units in front of the content.</summary>
    public static void MainCamera()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
    }

    /// <summary>A child's drag: press, two moves, release, a frame after each.</summary>
    public static void Drag(Vector2 from, Vector2 to)
    {
        Player.Press(from);
        Player.RunFrames(1);
        Player.Move((from + to) / 2f);
        Player.RunFrames(1);
        Player.Move(to);
        Player.RunFrames(1);
        Player.Release(to);
        Player.RunFrames(1);
    }
}
