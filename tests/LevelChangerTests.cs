/*
 * Checks how LevelChanger loads scenes: level, reload and exit buttons tapped on a built scene,
 * the back key with and without a popup open, and what CurrentLevel and PreviousScene report. Each
 * test starts the host, registers the ConfirmExit popup and an empty GameBerries scene as the
 * target level. Dispose copies Player.Exceptions before Reset, so the reset runs first and the
 * assert then fails on any exception raised during the test.
 */
using System;
using UnityEngine;
using Xunit;

public class LevelChangerTests : IDisposable
{
    /// <summary>
    /// One screen point where every test places its button and taps.
    /// </summary>
    private static readonly Vector2 ButtonPoint = new Vector2(100, 100);

    public LevelChangerTests()
    {
        Scenes.Start();
        Scenes.Popup<PopupConfirmExit>(PopupId.ConfirmExit);
        GameContent.Scene(LevelId.GameBerries);
    }

    public void Dispose()
    {
        var exceptions = Player.Exceptions.ToArray();
        Player.Reset();
        Assert.Empty(exceptions);
    }

    private static void MainMenuWith<T>(LevelId levelId) where T : LevelChangerButton
    {
        // A main menu holding only a button of type T that loads levelId.
        GameContent.Scene(LevelId.MainMenu, () => GameContent.Set(GameContent.Button<T>(ButtonPoint), "_levelId", levelId));
        Scenes.Load(LevelId.MainMenu);
    }

    [Fact]
    public void LevelButtonLoadsItsLevelBehindTheLoadScreen()
    {
        MainMenuWith<LevelChangerButton>(LevelId.GameBerries);

        Player.Tap(ButtonPoint);

        var image = UnityEngine.Object.FindObjectOfType<LoadScreenRandomImage>();
        var sprite = ((tk2dSprite)GameContent.Get(image, "sprite")).CurrentSprite.name;
        // The load screen shows one of two sprites.
        Assert.Contains(sprite, new[] { "loadscreen_1", "loadscreen_2" });
        // Right after the tap the menu is still active, and the level loads behind the image.
        Assert.Equal("MainMenu", Scenes.ActiveScene);
        // The image switches off once the new scene is active.
        Assert.True(Player.RunUntil(() => !image.gameObject.activeSelf, 60));
        Assert.Equal("GameBerries", Scenes.ActiveScene);
        Assert.Equal(LevelId.GameBerries, Scenes.LevelChanger.CurrentLevel);
        Assert.Equal(LevelId.MainMenu, Scenes.LevelChanger.PreviousScene);
    }

    [Fact]
    public void PreviousSceneIsUndefinedUntilASecondLoad()
    {
        Assert.Equal(LevelId.Undefined, Scenes.LevelChanger.PreviousScene);
        Scenes.Load(LevelId.GameBerries);
        // The first load of the test leaves PreviousScene undefined.
        Assert.Equal(LevelId.Undefined, Scenes.LevelChanger.PreviousScene);
    }

    [Fact]
    public void ReloadButtonLoadsTheCurrentSceneAgain()
    {
        var builds = 0;
        GameContent.Scene(LevelId.GameBerries, () =>
        {
            builds++;
            GameContent.Button<LevelChangerReloadSceneButton>(ButtonPoint);
        });
        Scenes.Load(LevelId.GameBerries);

        Player.Tap(ButtonPoint);
        Player.RunSeconds(0.5f);

        // Two builds: the first load and the reload.
        Assert.Equal(2, builds);
        Assert.Equal("GameBerries", Scenes.ActiveScene);
        Assert.Equal(LevelId.GameBerries, Scenes.LevelChanger.PreviousScene);
    }

    [Fact]
    public void MiniGameExitButtonWaitsWhileTheLevelChangeIsLocked()
    {
        MainMenuWith<MiniGameExitButton>(LevelId.GameBerries);
        // The lock that a won game sets: the exit button must not load while it is 1.
        PlayerPrefs.SetInt("isNOTchangeLevel", 1);

        Player.Tap(ButtonPoint);
        Player.RunSeconds(0.5f);
        Assert.Equal("MainMenu", Scenes.ActiveScene);
        // The ads flag stays off while the change is refused and turns on with the load.
        Assert.False(Scenes.Container.Resolve<Advertisment.IAdsService>().IsNeedAdsOnLoad);

        PlayerPrefs.SetInt("isNOTchangeLevel", 0);
        Player.Tap(ButtonPoint);
        Player.RunSeconds(0.5f);
        Assert.Equal("GameBerries", Scenes.ActiveScene);
        Assert.True(Scenes.Container.Resolve<Advertisment.IAdsService>().IsNeedAdsOnLoad);
    }

    [Fact]
    public void BackKeyOpensConfirmExitAndClosesAnOpenPopup()
    {
        Scenes.Load(LevelId.GameBerries);

        Player.PressKey(KeyCode.Escape);
        Player.RunSeconds(0.5f);
        // The first back key opens ConfirmExit, and the second closes it.
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupConfirmExit>());

        Player.PressKey(KeyCode.Escape);
        Player.RunSeconds(0.5f);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PopupConfirmExit>());
    }

    [Fact]
    public void LogoSceneHasNoBackButton()
    {
        GameContent.Scene(LevelId.Logo);
        Scenes.Load(LevelId.Logo);

        Player.PressKey(KeyCode.Escape);
        Player.RunSeconds(0.5f);

        Assert.Null(UnityEngine.Object.FindObjectOfType<BackButtonController>());
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
    }

    [Fact]
    public void LevelChangerBackButtonActsOnTheBackKeyOnlyAndNotOverAPopup()
    {
        GameContent.Scene(LevelId.Logo, () =>
        {
            // A level back button together with an AndroidBackButton, while a popup is open.
            new GameObject("AndroidBackButton").AddComponent<AndroidBackButton>();
            GameContent.Set(GameContent.Button<LevelChangerBackButton>(ButtonPoint), "_levelId", LevelId.GameBerries);
        });
        Scenes.Load(LevelId.Logo);
        Scenes.PopupManager.ShowPopup(PopupId.ConfirmExit);

        Player.PressKey(KeyCode.Escape);
        Player.RunSeconds(0.5f);
        // The back key with a popup open leaves the level unchanged.
        Assert.Equal("Logo", Scenes.ActiveScene);

        Scenes.PopupManager.ClosePopup();
        Player.RunSeconds(1f);
        // Closing the popup alone never triggers the button; only the next back key loads
        // GameBerries.
        Assert.Equal("Logo", Scenes.ActiveScene);

        Player.PressKey(KeyCode.Escape);
        Player.RunSeconds(0.5f);
        Assert.Equal("GameBerries", Scenes.ActiveScene);
    }
}
