using System;
using System.Collections.Generic;
using System.Linq;
using Advertisment;
using AppodealAds.Unity.Api;
using Common.ContentService;
using InAppPurchasing;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zenject;

public class AdsTests : IDisposable
{
    private static readonly Vector2 ButtonPoint = new Vector2(100, 100);

    /// <summary>GlobalInstaller's lines for ads, consent, popups, levels, purchase and content.</summary>
    private class AdsTestInstaller : MonoInstaller
    {
        public GameObject PopupCamera;
        public GameObject LoadScreen;
        public GameObject ConnectionToStoreScreen;

        public override void InstallBindings()
        {
            Installer<CommonSubmoduleInstaller>.Install(Container);
            Installer<AdvertismentInstaller<AdvertismentController, AppodealAdBehavior>>.Install(Container);
            Container.Bind<IAdsService>().To<AdsService>().AsSingle();
            Container.Bind<PopupManager>().FromComponentInNewPrefab(PopupCamera).AsSingle();
            // The internet check is issue 13's; until it lands the test binds a plain one.
            Container.Bind<IInternetConnection>().To<Online>().AsSingle();
            InAppPurchasingInstaller.Install(Container, ConnectionToStoreScreen);
            Installer<ContentServiceInstaller>.Install(Container);
            Container.Bind<LevelChanger>().AsSingle();
            Container.Bind<LoadscreenManager>().FromComponentInNewPrefab(LoadScreen).AsSingle();
            Container.Bind<IAskForConsent>().To<AskForConsent>().AsSingle();
            Container.Instantiate<CharacterConfigHolder>();
            Container.BindInterfacesAndSelfTo<BackButtonController>().AsSingle();
        }
    }

    private class Online : IInternetConnection
    {
        public bool IsInternetExists => true;

        public void CheckConnection(Action onSuccess, Action onFail, LostInternetMessage messageType = LostInternetMessage.none) => onSuccess();

        public void ShowLostInternetMessage(LostInternetMessage messageType, Action onClose = null)
        {
        }
    }

    public AdsTests()
    {
        Appodeal.Reset();
        StoreStandIn.Reset();
        ContentServiceInstaller.BuildType = BuildType.Freemium;
        Scenes.Start();
        var project = Resources.Load<GameObject>("ProjectContext");
        var common = project.GetComponent<TestInstaller>();
        var installer = project.AddComponent<AdsTestInstaller>();
        installer.PopupCamera = common.PopupCamera;
        installer.LoadScreen = common.LoadScreen;
        installer.ConnectionToStoreScreen = Player.Prefab(null, root =>
        {
            var screen = Scenes.Child(root.transform, "ConnectionToStore");
            screen.SetActive(false);
            Scenes.Set(root.AddComponent<InAppController>(), "_connectionToStoreScreen", screen);
        });
        project.GetComponent<ProjectContext>().Installers = new List<MonoInstaller> { installer };
    }

    public void Dispose()
    {
        var exceptions = Player.Exceptions.ToArray();
        Player.Reset();
        Appodeal.Reset();
        StoreStandIn.Reset();
        ContentServiceInstaller.BuildType = BuildType.Freemium;
        Assert.Empty(exceptions);
    }

    private static T Resolve<T>() => Scenes.Container.Resolve<T>();

    private static List<int> ShownTypes => Appodeal.ShownAds.Select(ad => ad.AdType).ToList();

    private static void BuyUnlockAllApproved()
    {
        StoreStandIn.ApprovePurchases = true;
        StoreStandIn.AcceptReceipts = true;
        var inAppController = Resolve<InAppController>();
        Player.RunFrames(2);
        inAppController.PurchaseProduct(InAppProduct.UnlockAll);
        Player.RunFrames(2);
    }

    [Fact]
    public void AdsServiceShowsAnInterstitialThroughTheSdk()
    {
        Assert.True(Resolve<IAdsService>().ShowInterstitialRewardAd());

        Assert.True(Appodeal.IsInitialized);
        Assert.Equal(new[] { Appodeal.INTERSTITIAL }, ShownTypes);
        Assert.Equal(new[] { "chartboost", "amazon_ads" }, Appodeal.DisabledNetworks);
    }

    [Fact]
    public void AnUnlockPurchaseHidesTheMenuBannerAndStopsTheInterstitials()
    {
        Resolve<Advertisment.Additional.AdvertismentBannerController>().Init(AdType.Banner_bottom);
        Assert.True(Appodeal.IsBannerShown);
        Assert.Equal(new[] { Appodeal.BANNER_BOTTOM }, ShownTypes);

        BuyUnlockAllApproved();

        Assert.False(Appodeal.IsBannerShown);
        Assert.False(Resolve<IAdsService>().ShowInterstitialRewardAd());
        Assert.False(Resolve<IAdsService>().ShowInterstitialAd());
        Assert.Single(Appodeal.ShownAds);
    }

    [Fact]
    public void APremiumBuildShowsNoBannerAndNoAds()
    {
        ContentServiceInstaller.BuildType = BuildType.Premium;

        Resolve<Advertisment.Additional.AdvertismentBannerController>().Init(AdType.Banner_bottom);

        Assert.False(Resolve<IAdsService>().ShowInterstitialRewardAd());
        Assert.False(Resolve<IAdsService>().ShowRewardAd());
        Assert.Empty(Appodeal.ShownAds);
    }

    [Fact]
    public void WithoutALoadedInterstitialARewardedVideoTakesItsPlace()
    {
        Appodeal.setAutoCache(Appodeal.INTERSTITIAL, false);

        Assert.False(Resolve<IAdsService>().ShowInterstitialAd());
        Assert.True(Resolve<IAdsService>().ShowInterstitialRewardAd());

        Assert.Equal(new[] { Appodeal.REWARDED_VIDEO }, ShownTypes);
    }

    [Fact]
    public void ARewardedVideoRewardsWithItsTagBeforeItCloses()
    {
        var controller = Resolve<AdvertismentController>();
        var events = new List<string>();
        controller.OnRewardRecieved += (amount, tag) => events.Add($"reward {amount} {tag}");
        controller.OnClosed += adType => events.Add($"closed {adType}");

        Assert.True(controller.Show(AdType.Rewarded, "Advertisment.UnlockCharacter"));

        Assert.Equal(new[] { "reward 1 Advertisment.UnlockCharacter", "closed Rewarded" }, events);
        Assert.Equal("Advertisment.UnlockCharacter", Appodeal.ShownAds.Single().Placement);
    }

    [Fact]
    public void EveryThirdTapOfALevelButtonWithInterstitialShowsOne()
    {
        Scenes.Scene(LevelId.MainMenu, () => Scenes.Set(Scenes.Button<LevelChangerButtonWithInterstitial>(ButtonPoint), "_levelId", LevelId.GameBerries));
        Scenes.Scene(LevelId.GameBerries, () => Scenes.Set(Scenes.Button<LevelChangerButtonWithInterstitial>(ButtonPoint), "_levelId", LevelId.MainMenu));
        Scenes.Load(LevelId.MainMenu);
        var shownAfterTap = new List<int>();

        // The count is shared by every such button (static): six taps show two, three taps apart.
        for (var tap = 0; tap < 6; tap++)
        {
            var next = tap % 2 == 0 ? "GameBerries" : "MainMenu";
            Player.Tap(ButtonPoint);
            Assert.True(Player.RunUntil(() => Scenes.ActiveScene == next, 120));
            Player.RunFrames(2);
            shownAfterTap.Add(Appodeal.ShownAds.Count);
        }

        var showingTaps = Enumerable.Range(0, 6).Where(tap => shownAfterTap[tap] > (tap == 0 ? 0 : shownAfterTap[tap - 1])).ToList();
        Assert.Equal(2, showingTaps.Count);
        Assert.Equal(3, showingTaps[1] - showingTaps[0]);
        Assert.All(Appodeal.ShownAds, ad => Assert.Equal(Appodeal.INTERSTITIAL, ad.AdType));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheConsentScreenAnswerReachesTheCallbacksAndTheNextStart(bool agree)
    {
        var pages = new Dictionary<string, GameObject>();
        Scenes.Popup<AppodealConsentPopupManagerCrutch>(PopupId.AppodealAskForConsent, (popup, window) =>
        {
            foreach (var page in new[] { "_startPageObjs", "_agreePageObjs", "_disagreePageObjs" })
            {
                pages[page] = Scenes.Child(window, page);
                pages[page].SetActive(page == "_startPageObjs");
                Scenes.Set(popup, page, new List<GameObject> { pages[page] });
            }
        });
        var askForConsent = Resolve<IAskForConsent>();
        var answers = new List<bool>();
        askForConsent.OnConsentAnswer += answers.Add;
        Assert.True(askForConsent.IsAskingNeeded());

        askForConsent.Ask();
        Player.RunSeconds(0.5f);
        var screen = UnityEngine.Object.FindObjectOfType<AppodealConsentPopupManagerCrutch>();
        if (agree)
        {
            screen.AgreeButtonClick();
        }
        else
        {
            screen.DisagreeButtonClick();
        }

        Assert.False(screen.transform.Find("Window/_startPageObjs").gameObject.activeSelf);
        Assert.True(screen.transform.Find(agree ? "Window/_agreePageObjs" : "Window/_disagreePageObjs").gameObject.activeSelf);
        screen.ClosePopup();
        Player.RunSeconds(0.5f);

        Assert.Equal(new[] { agree }, answers);
        Assert.False(Scenes.PopupManager.IsAnyPopupsOpened);
        Assert.False(askForConsent.IsAskingNeeded());
        Assert.False(Appodeal.IsInitialized);

        Resolve<AdvertismentController>();
        Assert.Equal(agree, Appodeal.HasConsent);
    }
}
