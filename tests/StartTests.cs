// The start as the example runs it: GlobalInstaller's project context, the Logo scene, then the main menu.
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : IDisposable
{
    public StartTests()
    {
        Appodeal.Reset();
    }

    public void Dispose()
    {
        Player.Reset();
        Appodeal.Reset();
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheLogoLoadsTheMainMenuThroughGlobalInstaller(bool debugBuild)
    {
        GameContent.Build(debugBuild);
        SceneManager.LoadScene(LevelId.Logo.ToString());
        Player.RunFrames(2);
        Assert.True(GameObject.Find("LogoScreen").activeSelf);
        Assert.Equal(LevelId.Logo.ToString(), SceneManager.GetActiveScene().name);

        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == LevelId.MainMenu.ToString(), 3000));
        Player.RunFrames(10);

        Assert.NotNull(UnityEngine.Object.FindObjectOfType<MainMenuController>());
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BackButtonController>());
        Assert.True(Appodeal.IsBannerShown);
        Assert.DoesNotContain(Appodeal.ShownAds, ad => ad.AdType == Appodeal.INTERSTITIAL);
        Assert.NotEmpty(CharacterConfig.Config);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.Equal(debugBuild, UnityEngine.Object.FindObjectOfType<CheatPanel>() != null);
        Assert.Empty(Player.Exceptions);
    }
}
