/*
 * Drives the game through its scenes with Player taps, key presses and frame runs, and checks
 * which ads Appodeal records as shown by comparing their AdType values in the order ShownAds holds
 * them. The constructor builds the start content and a GameBerries scene whose exit button leads
 * back to MainMenu, so every test starts from the same scenes. Dispose stops them and fails the
 * test if Scenes.Stop returns any entry. The helpers chain steps: BackToTheMenuFromAGame loads
 * scenes directly, while ExitAGameThenPlayTheRoad taps real buttons and waits for the active scene
 * to change. IAdsService, InAppController and AdvertismentController are resolved from
 * Scenes.Container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Advertisment;
using AppodealAds.Unity.Api;
using Common.ContentService;
using Games.Road;
using InAppPurchasing;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class AdsTests : IDisposable
{
    /// <summary>
    /// Tap points must equal the points the buttons are built at: ButtonPoint, PopupButtonPoint and
    /// RateButtonPoint are passed to GameContent.Button below.
    /// </summary>
    private static readonly Vector2 ButtonPoint = new Vector2(100, 100);
    private static readonly Vector2 PlayButtonPoint = new Vector2(0, -300);
    private static readonly Vector2 SettingsButtonPoint = new Vector2(800, 400);
    private static readonly Vector2 PopupButtonPoint = new Vector2(0, -100);
    /// <summary>
    /// The consent screen's answer and close points, used only by the consent theory.
    /// </summary>
    private static readonly Vector2 ConsentAgreePoint = new Vector2(-200, -200);
    private static readonly Vector2 ConsentDisagreePoint = new Vector2(200, -200);
    private static readonly Vector2 ConsentClosePoint = new Vector2(0, -200);
    private static readonly Vector2 RateButtonPoint = new Vector2(-300, -300);

    /// <summary>The start's content (GlobalInstaller with its prefabs, the Logo and MainMenu scenes), and a game with its exit button.</summary>
    public AdsTests()
    {
        // Scenes.Start runs first. The GameBerries builder then puts a MiniGameExitButton at
        // ButtonPoint and sets its private _levelId to MainMenu, which is why tapping ButtonPoint
        // in that game leads to the menu.
        Scenes.Start();
        GameContent.StartScenes();
        GameContent.Scene(LevelId.GameBerries, () => GameContent.Set(GameContent.Button<MiniGameExitButton>(ButtonPoint), "_levelId", LevelId.MainMenu));
    }

    public void Dispose()
    {
        Assert.Empty(Scenes.Stop());
    }

    private static T Resolve<T>() => Scenes.Container.Resolve<T>();

    /// <summary>
    /// Each entry is an int constant such as Appodeal.BANNER_BOTTOM, so a test can compare the
    /// whole sequence with a single Assert.Equal.
    /// </summary>
    private static List<int> ShownTypes => Appodeal.ShownAds.Select(ad => ad.AdType).ToList();

    /// <summary>
    /// Both StoreStandIn flags are set before the purchase starts. The two frames afterwards give
    /// the purchase time to complete before the caller asserts on banners or ads.
    /// </summary>
    private static void BuyUnlockAllApproved()
    {
        StoreStandIn.ApprovePurchases = true;
        StoreStandIn.AcceptReceipts = true;
        Resolve<InAppController>().PurchaseProduct(InAppProduct.UnlockAll);
        Player.RunFrames(2);
    }

    private static CharacterConfig Character(CharacterID character) => CharacterConfig.Config.Find(config => config.Character == character);

    /// <summary>
    /// Loads the scenes without any taps. A menu load that follows a game is what the first test
    /// sees add an interstitial.
    /// </summary>
    private static void BackToTheMenuFromAGame()
    {
        Scenes.Load(LevelId.GameBerries);
        Scenes.Load(LevelId.MainMenu);
    }

    /// <summary>From a game, its exit button to the menu, then the menu's play button to the Road.</summary>
    private static void ExitAGameThenPlayTheRoad()
    {
        // The Road content is registered first, because the play tap ends in GameRoad.
        RoadPicnicTests.BuildRoad();
        Scenes.Load(LevelId.GameBerries);
        Player.Tap(ButtonPoint);
        // RunUntil returns false when its limit of 120 passes without the scene changing, so a
        // stuck switch fails here and not at a later assertion.
        Assert.True(Player.RunUntil(() => Scenes.ActiveScene == "MainMenu", 120));
        Player.RunFrames(2);
        Player.Tap(PlayButtonPoint);
        Assert.True(Player.RunUntil(() => Scenes.ActiveScene == "GameRoad", 120));
        Player.RunFrames(2);
    }

    [Fact]
    public void ReturningToTheMenuFromAGameShowsAnInterstitialBesideTheBottomBanner()
    {
        Scenes.Load(LevelId.MainMenu);
        // On the first menu load only the bottom banner shows, and the chartboost and amazon_ads
        // networks are left disabled.
        Assert.Equal(new[] { Appodeal.BANNER_BOTTOM }, ShownTypes);
        Assert.True(Appodeal.IsBannerShown);
        Assert.Equal(new[] { "chartboost", "amazon_ads" }, Appodeal.DisabledNetworks);

        BackToTheMenuFromAGame();

        // Going to a game and back adds an interstitial and then the bottom banner again, so
        // BANNER_BOTTOM appears twice in the log.
        Assert.Equal(new[] { Appodeal.BANNER_BOTTOM, Appodeal.INTERSTITIAL, Appodeal.BANNER_BOTTOM }, ShownTypes);
    }

    [Fact]
    public void AnUnlockPurchaseHidesTheMenuBannerAndTheMenuShowsNoMoreAds()
    {
        Scenes.Load(LevelId.MainMenu);

        // UnlockAll hides the banner at once. The later menu return adds nothing, so the log keeps
        // only the first banner, and a direct ShowInterstitialAd call returns false.
        BuyUnlockAllApproved();
        Assert.False(Appodeal.IsBannerShown);
        BackToTheMenuFromAGame();

        Assert.Equal(new[] { Appodeal.BANNER_BOTTOM }, ShownTypes);
        Assert.False(Resolve<IAdsService>().ShowInterstitialAd());
    }

    [Fact]
    public void ClosingSettingsShowsAnInterstitialUnlessItsRateButtonWasTapped()
    {
        // The settings popup builder wires its authors4x3 and authors16x9 fields to children of
        // the window and adds a RateButton at RateButtonPoint.
        Scenes.Popup<PopupSettings>(PopupId.Settings, (popup, window) =>
        {
            GameContent.Set(popup, "authors4x3", GameContent.Child(window, "Authors4x3").transform);
            GameContent.Set(popup, "authors16x9", GameContent.Child(window, "Authors16x9").transform);
            GameContent.Button<RateButton>(RateButtonPoint, window);
        });
        Scenes.Load(LevelId.MainMenu);

        // Three open-and-escape rounds, with a rate tap only in the second. The first and third
        // closes each add an interstitial and the second adds none, giving banner, interstitial,
        // interstitial.
        foreach (var rate in new[] { false, true, false })
        {
            Player.Tap(SettingsButtonPoint);
            Player.RunSeconds(0.5f);
            if (rate)
            {
                Player.Tap(RateButtonPoint);
            }
            Player.PressKey(KeyCode.Escape);
            Player.RunSeconds(0.5f);
        }

        Assert.Equal(new[] { Appodeal.BANNER_BOTTOM, Appodeal.INTERSTITIAL, Appodeal.INTERSTITIAL }, ShownTypes);
        // The single rate tap opens ServicesIds.VotingURL once, and EscFromSettingsWithRate reads
        // 0 after the last close.
        Assert.Equal(new[] { ServicesIds.VotingURL }, Player.OpenedUrls);
        Assert.Equal(0, PlayerPrefs.GetInt("EscFromSettingsWithRate"));
    }

    [Fact]
    public void MiniGameExitButtonArmsAnInterstitialThatTheNextGamesStartShowsOnce()
    {
        ExitAGameThenPlayTheRoad();

        // The menu's own on the return, then the armed one at the Road's start.
        Assert.Equal(new[] { Appodeal.INTERSTITIAL, Appodeal.BANNER_BOTTOM, Appodeal.INTERSTITIAL }, ShownTypes);
        // There is no leading banner here, because the test goes straight to a game without
        // loading the menu first. Once the armed interstitial has shown, IsNeedAdsOnLoad is false,
        // so loading the Road again leaves the count at 3.
        Assert.False(Resolve<IAdsService>().IsNeedAdsOnLoad);
        Scenes.Load(LevelId.GameRoad);
        Assert.Equal(3, Appodeal.ShownAds.Count);
    }

    [Fact]
    public void APremiumBuildShowsNoAdsAndLeavesTheArmedOneSet()
    {
        // Set before any scene loads. The same taps as the test above then show nothing, and
        // IsNeedAdsOnLoad stays true because no ad was shown to consume it.
        ContentServiceInstaller.BuildType = BuildType.Premium;

        ExitAGameThenPlayTheRoad();

        Assert.Empty(Appodeal.ShownAds);
        Assert.True(Resolve<IAdsService>().IsNeedAdsOnLoad);
        Assert.False(Resolve<IAdsService>().ShowRewardAd());
    }

    [Fact]
    public void WithoutALoadedInterstitialARewardedVideoTakesItsPlace()
    {
        // With auto-cache off for interstitials, ShowInterstitialAd returns false, while
        // ShowInterstitialRewardAd returns true and logs a rewarded video as the only ad.
        Appodeal.setAutoCache(Appodeal.INTERSTITIAL, false);

        Assert.False(Resolve<IAdsService>().ShowInterstitialAd());
        Assert.True(Resolve<IAdsService>().ShowInterstitialRewardAd());

        Assert.Equal(new[] { Appodeal.REWARDED_VIDEO }, ShownTypes);
    }

    [Fact]
    public void TheUnlockPopupsRewardedVideoOpensTheCharacterAfterTheAdClosesAndAnotherRewardDoesNot()
    {
        RoadPicnicTests.BuildRoad();
        // The ads button is wired by GameContent.Message to the popup's ShowRewardedVideoAds and
        // also serves as its adsPulseButton. The window's Disabled child becomes its
        // disabledButton.
        Scenes.Popup<PopupFullVersionWithAds>(PopupId.OpenForAds, (popup, window) =>
        {
            var adsButton = GameContent.Button<tk2dUIItem>(PopupButtonPoint, window);
            GameContent.Message(adsButton, popup, "ShowRewardedVideoAds");
            GameContent.Set(popup, "adsPulseButton", adsButton.transform);
            GameContent.Set(popup, "disabledButton", GameContent.Child(window, "Disabled").transform);
        });
        Scenes.Load(LevelId.GameRoad);
        // As RoadCharacter does when the ads character is dropped on the car.
        PopupFullVersionWithAds.characterForUnlock = UnityEngine.Object.FindObjectsOfType<RoadCharacter>().Single(character => character.Character == CharacterID.Sazhik);
        Scenes.PopupManager.ShowPopup(PopupId.OpenForAds);
        Player.RunSeconds(1f);
        var popup = UnityEngine.Object.FindObjectOfType<PopupFullVersionWithAds>();
        // Once the popup is open, its Disabled child is inactive.
        Assert.False(popup.transform.Find("Window/Disabled").gameObject.activeSelf);

        // A reward shown directly through the service, not through the popup, leaves Sazhik closed
        // and the popup still open.
        Assert.True(Resolve<IAdsService>().ShowRewardAd());
        Player.RunSeconds(1f);
        Assert.False(Character(CharacterID.Sazhik).Opened);
        Assert.True(Scenes.PopupManager.IsAnyPopupsOpened);

        var openedAtReward = new List<bool>();
        // Records whether Sazhik is already open at the moment the reward arrives. The single
        // false shows that the popup's tap opens the character only after the reward event.
        Resolve<AdvertismentController>().OnRewardRecieved += (amount, tag) => openedAtReward.Add(Character(CharacterID.Sazhik).Opened);
        Player.Tap(PopupButtonPoint);

        Assert.Equal(new[] { false }, openedAtReward);
        Assert.True(Character(CharacterID.Sazhik).Opened);
        // The popup's ad is logged under the Advertisment.UnlockCharacter placement. About 1.5 s
        // later the popup has closed and Sazhik is the selected character.
        Assert.Equal("Advertisment.UnlockCharacter", Appodeal.ShownAds.Last().Placement);
        Player.RunSeconds(1.5f);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Equal(CharacterID.Sazhik, GameController.SelectedCharacter);
    }

    [Fact]
    public void EveryThirdTapOfALevelButtonWithInterstitialShowsOne()
    {
        // Each scene gets a LevelChangerButtonWithInterstitial at ButtonPoint that leads to the
        // other scene, so successive taps alternate between them.
        GameContent.Scene(LevelId.MainMenu, () => GameContent.Set(GameContent.Button<LevelChangerButtonWithInterstitial>(ButtonPoint), "_levelId", LevelId.GameBerries));
        GameContent.Scene(LevelId.GameBerries, () => GameContent.Set(GameContent.Button<LevelChangerButtonWithInterstitial>(ButtonPoint), "_levelId", LevelId.MainMenu));
        Scenes.Load(LevelId.MainMenu);
        var shownAfterTap = new List<int>();

        // The count is shared by every such button (static): six taps show two, three taps apart.
        for (var tap = 0; tap < 6; tap++)
        {
            // Even taps leave the menu for GameBerries; odd taps come back.
            var next = tap % 2 == 0 ? "GameBerries" : "MainMenu";
            Player.Tap(ButtonPoint);
            Assert.True(Player.RunUntil(() => Scenes.ActiveScene == next, 120));
            Player.RunFrames(2);
            shownAfterTap.Add(Appodeal.ShownAds.Count);
        }

        // A tap showed an ad when the count rose above the previous tap's count, with tap 0
        // compared against 0. For example, counts 0,1,1,1,2,2 give taps 1 and 4, which are three
        // apart.
        var showingTaps = Enumerable.Range(0, 6).Where(tap => shownAfterTap[tap] > (tap == 0 ? 0 : shownAfterTap[tap - 1])).ToList();
        Assert.Equal(2, showingTaps.Count);
        Assert.Equal(3, showingTaps[1] - showingTaps[0]);
        Assert.All(Appodeal.ShownAds, ad => Assert.Equal(Appodeal.INTERSTITIAL, ad.AdType));
    }

    /// <summary>The start: the Logo, then the menu standing.</summary>
    private static void StartToTheMenu()
    {
        // Loads Logo through Unity's SceneManager, not Scenes.Load. The limit of 3000 is far above
        // the tap waits because the whole Logo start runs before the menu appears.
        SceneManager.LoadScene(LevelId.Logo.ToString());
        Assert.True(Player.RunUntil(() => Scenes.ActiveScene == "MainMenu", 3000));
        Player.RunSeconds(0.5f);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AFirstStartAsksForTheConsentUntilTheScreenIsAnsweredAndALaterStartAsksNoMore(bool agree)
    {
        // With every pref cleared, this run has no stored consent answer.
        PlayerPrefs.DeleteAll();
        StartToTheMenu();
        // The ads started before the answer; the screen, asked at the Logo, stands again in the menu.
        Assert.True(Appodeal.IsInitialized);
        Assert.False(Appodeal.HasConsent);
        var screen = UnityEngine.Object.FindObjectOfType<AppodealConsentPopupManagerCrutch>();
        Assert.NotNull(screen);

        // An answer tap hides the start page and shows the agree or disagree page; the close tap
        // then dismisses the screen.
        Player.Tap(agree ? ConsentAgreePoint : ConsentDisagreePoint);
        Assert.False(screen.transform.Find("_startPageObjs").gameObject.activeSelf);
        Assert.True(screen.transform.Find(agree ? "_agreePageObjs" : "_disagreePageObjs").gameObject.activeSelf);
        Player.Tap(ConsentClosePoint);
        Player.RunSeconds(0.5f);

        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Equal(agree, Appodeal.HasConsent);
        Scenes.Load(LevelId.GameBerries);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);

        // A second start with no DeleteAll this time. The stored answer is kept, so no popup opens
        // and HasConsent still matches the earlier tap.
        Scenes.Start(false);
        GameContent.StartScenes();
        StartToTheMenu();
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.Equal(agree, Appodeal.HasConsent);
    }
}
