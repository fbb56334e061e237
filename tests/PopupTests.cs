/*
 * Exercises the popup manager through registered popup prefabs and scene loads. The constructor
 * registers a win popup with a close button and a confirm-exit popup whose yes button sends
 * LoadMainScene. It registers the menu, berries and picnic scenes, loads the main menu, and
 * records every OnPopupShow and OnPopupClose in order. The tests cover dimming, the scene change
 * after close, fullscreen settings, queueing while a popup is open, clearing the queue, an unknown
 * popup, and exit behaviour. They also check that input under an open popup is blocked. Dispose
 * asserts that no exception was recorded during the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class PopupTests : IDisposable
{
    private static readonly Vector2 CloseButtonPoint = new Vector2(300, 200);
    private static readonly Vector2 YesButtonPoint = new Vector2(-100, -100);
    /// <summary>
    /// Filled by the manager's events in firing order, so tests can compare whole sequences such as
    /// ConfirmExit then MiniGameWin.
    /// </summary>
    private readonly List<PopupId> _shown = new List<PopupId>();
    private readonly List<PopupId> _closed = new List<PopupId>();

    public PopupTests()
    {
        Scenes.Start();
        Scenes.Popup<PopupWin>(PopupId.MiniGameWin, (popup, window) => GameContent.Button<PopupCloseButton>(CloseButtonPoint, window));
        ConfirmExitPopup();
        GameContent.Scene(LevelId.MainMenu);
        GameContent.Scene(LevelId.GameBerries);
        GameContent.Scene(LevelId.Picnic);
        Scenes.Load(LevelId.MainMenu);
        Scenes.PopupManager.OnPopupShow += _shown.Add;
        Scenes.PopupManager.OnPopupClose += _closed.Add;
    }

    public void Dispose()
    {
        // Exceptions are copied before Reset, because Reset clears the player's state.
        var exceptions = Player.Exceptions.ToArray();
        Player.Reset();
        Assert.Empty(exceptions);
    }

    // The confirm-exit prefab: its yes button's click sends LoadMainScene to the popup.
    private static void ConfirmExitPopup()
    {
        // Shared by the constructor and the second half of the exit test, which must register the
        // same prefab again after restarting the scenes.
        Scenes.Popup<PopupConfirmExit>(PopupId.ConfirmExit, (popup, window) => GameContent.Message(GameContent.Button<tk2dUIItem>(YesButtonPoint, window), popup, "LoadMainScene"));
    }

    [Fact]
    public void WinPopupOpensDimmedAndItsCloseButtonLoadsTheLevelToReturn()
    {
        // Static, set before the popup opens, so the close button knows which level to load.
        PopupWin.LevelToReturn = LevelId.Picnic;
        var dummySprite = UnityEngine.Object.FindObjectOfType<PopupDummy>().GetComponent<tk2dSprite>();

        Scenes.PopupManager.ShowPopup(PopupId.MiniGameWin);
        Player.RunSeconds(0.5f);
        Assert.True(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupWin>());
        // While the win popup is open, the shared dimming sprite sits at alpha 0.7, compared to
        // three decimal places.
        Assert.Equal(0.7f, dummySprite.color.a, 3);

        Player.Tap(CloseButtonPoint);
        // Input on the popup camera is turned off as soon as the close is tapped and stays off
        // until the level change ends, which blocks double taps.
        Assert.False(Scenes.PopupManager.PopupCamera.InputEnabled);
        // The loop waits, at most 600 runs of the condition, until both the active scene and the
        // level changer agree on Picnic.
        Assert.True(Player.RunUntil(() => Scenes.ActiveScene == "Picnic" && Scenes.LevelChanger.CurrentLevel == LevelId.Picnic, 600));
        Player.RunSeconds(0.5f);

        Assert.Equal(new[] { PopupId.MiniGameWin }, _closed);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.True(Scenes.PopupManager.PopupCamera.InputEnabled);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PopupWin>());
        Assert.Equal(0f, dummySprite.color.a, 3);
    }

    [Fact]
    public void SettingsButtonOpensSettingsFullscreenUndimmedWithTheAuthorsBlockOfTheScreenRatioAndItsLinkButton()
    {
        var settingsButtonPoint = new Vector2(-300, 200);
        // Re-registers the main menu with a PopupOpenButton for Settings, then reloads it so the
        // button exists.
        GameContent.Scene(LevelId.MainMenu, () => GameContent.Set(GameContent.Button<PopupOpenButton>(settingsButtonPoint), "_popupId", PopupId.Settings));
        Scenes.Load(LevelId.MainMenu);
        Scenes.Popup<PopupSettings>(PopupId.Settings, (popup, window) =>
        {
            GameContent.Set(popup, "authors4x3", GameContent.Child(popup.transform, "Authors4x3").transform);
            GameContent.Set(popup, "authors16x9", GameContent.Child(popup.transform, "Authors16x9").transform);
            var urlButton = GameContent.Button<OpenURLButton>(YesButtonPoint, window);
            GameContent.Set(urlButton, "url", "https://example.com/privacy");
            GameContent.Message(urlButton, urlButton, "OpenURL");
        });

        Player.Tap(settingsButtonPoint);
        Player.RunSeconds(0.5f);
        Player.Tap(YesButtonPoint);
        // The URL button forwards its click to its own OpenURL, which records the configured
        // address in Player.OpenedUrls.
        Assert.Equal(new[] { "https://example.com/privacy" }, Player.OpenedUrls);

        var settings = UnityEngine.Object.FindObjectOfType<PopupSettings>().transform;
        Assert.Equal(Vector3.one, settings.localScale);
        // At the screen ratio the tests run with, the 16x9 authors block is expected active and
        // the 4x3 one hidden.
        Assert.True(settings.Find("Authors16x9").gameObject.activeSelf);
        Assert.False(settings.Find("Authors4x3").gameObject.activeSelf);
        // Settings opens without dimming, so the dummy sprite stays at alpha 0.
        Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<PopupDummy>().GetComponent<tk2dSprite>().color.a, 3);
    }

    [Fact]
    public void PopupShownWhileAnotherIsOpenWaitsUntilItCloses()
    {
        Scenes.PopupManager.ShowPopup(PopupId.ConfirmExit);
        // Requested while ConfirmExit is open, so it waits in the stack instead of showing; only
        // one show event appears after a second.
        Scenes.PopupManager.ShowPopup(PopupId.MiniGameWin);
        Player.RunSeconds(1f);
        Assert.Equal(new[] { PopupId.ConfirmExit }, _shown);

        Scenes.PopupManager.ClosePopup();
        Player.RunSeconds(1f);

        Assert.Equal(new[] { PopupId.ConfirmExit }, _closed);
        // Closing the first popup lets the waiting one show, so the show events now list both in
        // request order.
        Assert.Equal(new[] { PopupId.ConfirmExit, PopupId.MiniGameWin }, _shown);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PopupConfirmExit>());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PopupWin>());
    }

    [Fact]
    public void RemoveAllFromStackDropsTheWaitingPopups()
    {
        Scenes.PopupManager.ShowPopup(PopupId.ConfirmExit);
        Scenes.PopupManager.ShowPopup(PopupId.MiniGameWin);
        // Clears the waiting MiniGameWin, so closing ConfirmExit leaves nothing open and no second
        // show event fires.
        Scenes.PopupManager.RemoveAllFromStack();

        Scenes.PopupManager.ClosePopup();
        Player.RunSeconds(1f);

        Assert.Equal(new[] { PopupId.ConfirmExit }, _shown);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
    }

    [Fact]
    public void PopupWithoutConfigEntryLogsAndOpensNothing()
    {
        var output = new StringWriter();
        var standardOutput = Console.Out;
        // Console output is redirected to capture the manager's log line; the finally restores it
        // even if ShowPopup throws, so later output is not swallowed.
        Console.SetOut(output);
        try
        {
            Scenes.PopupManager.ShowPopup(PopupId.None);
            Player.RunSeconds(0.5f);
        }
        finally
        {
            Console.SetOut(standardOutput);
        }

        // PopupId.None has no config entry, so the manager logs the missing data and shows
        // nothing.
        Assert.Contains("Missing data for Popup = None", output.ToString());
        Assert.Empty(_shown);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
    }

    [Fact]
    public void ConfirmExitQuitsInMainMenuAndElsewhereGoesBackToMainMenu()
    {
        Scenes.PopupManager.ShowPopup(PopupId.ConfirmExit);
        Player.RunSeconds(0.5f);
        Player.Tap(YesButtonPoint);
        // In the main menu the yes button quits the application rather than loading a scene.
        Assert.True(Player.QuitCalled);

        // Checked before the reset below, which clears the recorded exceptions, as in Dispose.
        Assert.Empty(Player.Exceptions);
        Player.Reset(false);
        Scenes.Start();
        ConfirmExitPopup();
        GameContent.Scene(LevelId.MainMenu);
        GameContent.Scene(LevelId.GameBerries);
        // Outside the main menu the same yes button loads MainMenu instead of quitting.
        Scenes.Load(LevelId.GameBerries);
        Scenes.PopupManager.ShowPopup(PopupId.ConfirmExit);
        Player.RunSeconds(0.5f);
        Player.Tap(YesButtonPoint);
        Assert.True(Player.RunUntil(() => Scenes.ActiveScene == "MainMenu", 600));
        // Two extra frames let the popup manager finish closing after the scene change before the
        // asserts run.
        Player.RunFrames(2);

        Assert.False(Player.QuitCalled);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Null(UnityEngine.Object.FindObjectOfType<PopupConfirmExit>());
    }

    [Fact]
    public void ATapOnAMenuButtonUnderAnOpenPopupDoesNothing()
    {
        var playButtonPoint = new Vector2(0, -300);
        GameContent.StartScenes();
        // GameRoad is registered so a tap that got through to the menu could change the scene;
        // staying in MainMenu shows the popup blocked it.
        GameContent.Scene(LevelId.GameRoad);
        Scenes.Load(LevelId.MainMenu);
        Scenes.PopupManager.ShowPopup(PopupId.ConfirmExit);
        Player.RunSeconds(0.5f);

        Player.Tap(playButtonPoint);
        Player.RunSeconds(1f);

        Assert.Equal("MainMenu", Scenes.ActiveScene);
        Assert.True(Scenes.PopupManager.IsAnyPopupsOpened);
    }
}
