using System;
using System.Collections.Generic;
using Advertisment;
using Common.ContentService;
using InAppPurchasing;
using Localization;
using SoundsFramework;
using Store;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class PurchaseTests : IDisposable
{
    private const string UnlockAllId = "com.torravo.catspicnic.unlockall";
    private static readonly Vector2 BuyButtonPoint = new Vector2(0, -200);

    // GlobalInstaller's lines that the purchase, the content service and the full-version button need.
    private class PurchaseTestInstaller : MonoInstaller
    {
        public GameObject ConnectionToStoreScreenPrefab;

        public override void InstallBindings()
        {
            Installer<CommonSubmoduleInstaller>.Install(Container);
            // AskForConsent (issue 9) has not landed: a consent already given stands in for it.
            Container.Bind<IAskForConsent>().To<ConsentGiven>().AsSingle();
            Installer<AdvertismentInstaller<AdvertismentController, AppodealAdBehavior>>.Install(Container);
            Installer<LocalizationInstaller<GoogleSheetsLocalizationController>>.Install(Container);
            Container.BindInterfacesAndSelfTo<SoundSavedSettings>().AsSingle();
            Container.Bind<SoundManager>().To<PicnicSoundManager>().FromNewComponentOnNewGameObject().AsSingle();
            // InternetConnection (issue 13) has not landed: an online connection stands in for it.
            Container.Bind<IInternetConnection>().To<Online>().AsSingle();
            InAppPurchasingInstaller.Install(Container, ConnectionToStoreScreenPrefab);
            Installer<ContentServiceInstaller>.Install(Container);
            Container.Instantiate<CharacterConfigHolder>();
        }
    }

    private class ConsentGiven : IAskForConsent
    {
        public event Action<bool> OnConsentAnswer;
        public bool ConsentExists => true;
        public bool ConsentResult => true;

        public void Ask() => OnConsentAnswer?.Invoke(true);

        public void SetConsentResult(bool result)
        {
        }

        public bool IsAskingNeeded() => false;
    }

    private class Online : IInternetConnection
    {
        public bool IsInternetExists => true;

        public void CheckConnection(Action onSuccess, Action onFail, LostInternetMessage messageType = LostInternetMessage.none) => onSuccess();

        public void ShowLostInternetMessage(LostInternetMessage messageType, Action onClose = null)
        {
        }
    }

    private GameObject _connectionToStoreScreen;
    private GameObject _fullVersionButton;
    private GameObject _fullVersionElement;
    private GameObject _disabledOnSubscription;
    private TextMeshPro _priceLabel;

    public PurchaseTests()
    {
        StoreStandIn.Reset();
        ContentServiceInstaller.BuildType = BuildType.Freemium;
    }

    public void Dispose()
    {
        var exceptions = Player.Exceptions.ToArray();
        Player.Reset();
        StoreStandIn.Reset();
        ContentServiceInstaller.BuildType = BuildType.Freemium;
        Assert.Empty(exceptions);
    }

    // The project context as the game starts it (with the popup camera and load screen of Scenes.Start).
    private DiContainer StartProject(TestInstaller popupsAndLevels = null)
    {
        GameObject screenPrefab = Player.Prefab(null, root =>
        {
            var screen = Scenes.Child(root.transform, "ConnectionToStore");
            screen.SetActive(false);
            Scenes.Set(root.AddComponent<InAppController>(), "_connectionToStoreScreen", screen);
        });
        Player.Prefab("ProjectContext", root =>
        {
            root.AddComponent<ProjectContext>();
            if (popupsAndLevels != null)
            {
                var installer = root.AddComponent<TestInstaller>();
                installer.PopupCamera = popupsAndLevels.PopupCamera;
                installer.LoadScreen = popupsAndLevels.LoadScreen;
            }
            root.AddComponent<PurchaseTestInstaller>().ConnectionToStoreScreenPrefab = screenPrefab;
        });
        _connectionToStoreScreen = Scenes.Container.Resolve<InAppController>().transform.GetChild(0).gameObject;
        return Scenes.Container;
    }

    // The main menu with the full-version button and elements, then the buy button of the full-version popup.
    private DiContainer StartGame()
    {
        Scenes.Start();
        DiContainer container = StartProject(Resources.Load<GameObject>("ProjectContext").GetComponent<TestInstaller>());
        Scenes.Scene(LevelId.MainMenu, () =>
        {
            _fullVersionButton = Scenes.Button<FullVersionButtonSound>(new Vector2(0, 200)).gameObject;
            _fullVersionElement = Scenes.Child(null, "FullVersionElement");
            _fullVersionElement.AddComponent<InAppFullVersionElement>();
            _disabledOnSubscription = Scenes.Child(null, "DisabledOnSubscription");
            _disabledOnSubscription.AddComponent<DisabledOnSubscription>();
        });
        Scenes.Load(LevelId.MainMenu);

        // The full-version popup's buy button, made later as the popup manager makes its window.
        GameObject window = Player.Prefab(null, root =>
        {
            var buyButton = Scenes.Button<InAppPurchaseProductButton>(BuyButtonPoint, root.transform);
            Scenes.Set(buyButton, "_productType", InAppProduct.UnlockAll);
            Scenes.Set(buyButton, "_priceTextMeshes", new List<TextMeshPro> { buyButton.gameObject.AddComponent<TextMeshPro>() });
        });
        _priceLabel = container.InstantiatePrefab(window).GetComponentInChildren<TextMeshPro>();
        Player.RunFrames(1);
        return container;
    }

    private static CharacterConfig Character(CharacterID character)
    {
        return CharacterConfig.Config.Find(config => config.Character == character);
    }

    [Fact]
    public void ABuyThatTheStoreAnswersUnpaidUnlocksNothing()
    {
        DiContainer container = StartGame();
        var controller = container.Resolve<InAppController>();
        var purchased = new List<InAppProduct>();
        controller.OnPurchaseSuccesses += purchased.Add;
        var screenShown = new List<bool>();
        controller.Store.OnConnectionStateChange += state => screenShown.Add(_connectionToStoreScreen.activeSelf);

        Player.Tap(BuyButtonPoint);
        Player.RunFrames(2);

        Assert.Equal(new[] { UnlockAllId }, StoreStandIn.InitiatedPurchases);
        Assert.Equal(new[] { true, false }, screenShown);
        Assert.Empty(purchased);
        Assert.False(container.Resolve<IContentService>().IsUnlockAll);
        Assert.True(_fullVersionButton.activeSelf);
        Assert.True(_fullVersionElement.activeSelf);
        Assert.NotEqual("Bought", _priceLabel.text);
        Assert.False(Character(CharacterID.Noodle).Opened);
    }

    [Fact]
    public void AnApprovedPurchaseUnlocksEverythingAndStaysAfterARestart()
    {
        DiContainer container = StartGame();
        var controller = container.Resolve<InAppController>();
        var purchased = new List<InAppProduct>();
        controller.OnPurchaseSuccesses += purchased.Add;
        StoreStandIn.ApprovePurchases = true;
        StoreStandIn.AcceptReceipts = true;

        Player.Tap(BuyButtonPoint);
        Player.RunFrames(2);

        Assert.Equal(new[] { InAppProduct.UnlockAll }, purchased);
        Assert.True(container.Resolve<IContentService>().IsUnlockAll);
        Assert.False(_connectionToStoreScreen.activeSelf);
        Assert.False(_fullVersionButton.activeSelf);
        Assert.False(_fullVersionElement.activeSelf);
        Assert.True(_disabledOnSubscription.activeSelf);
        Assert.Equal("Bought", _priceLabel.text);
        Assert.All(CharacterConfig.Config, config => Assert.True(config.Opened));

        Player.Reset(clearPrefs: false);
        StoreStandIn.Reset();
        container = StartProject();
        Assert.True(container.Resolve<IContentService>().IsUnlockAll);
        Assert.All(CharacterConfig.Config, config => Assert.True(config.Opened));
        Assert.False(container.InstantiateComponentOnNewGameObject<InAppFullVersionElement>().gameObject.activeSelf);
        Assert.Empty(StoreStandIn.InitiatedPurchases);
    }

    [Fact]
    public void APaidPurchaseWhoseReceiptFailsValidationUnlocksNothing()
    {
        DiContainer container = StartGame();
        var controller = container.Resolve<InAppController>();
        var cancelled = 0;
        controller.Store.OnPurchaseCancel += () => cancelled++;
        StoreStandIn.ApprovePurchases = true;

        Player.Tap(BuyButtonPoint);
        Player.RunFrames(2);

        Assert.Equal(1, cancelled);
        Assert.False(container.Resolve<IContentService>().IsUnlockAll);
        Assert.True(_fullVersionElement.activeSelf);
    }

    [Fact]
    public void APremiumBuildHasEverythingUnlockedAndNoAds()
    {
        ContentServiceInstaller.BuildType = BuildType.Premium;
        var contentService = StartGame().Resolve<IContentService>();

        Assert.Equal(BuildType.Premium, contentService.BuildType);
        Assert.True(contentService.IsUnlockAll);
        Assert.False(contentService.AdsEnabled);
        Assert.False(_fullVersionButton.activeSelf);
        Assert.False(_fullVersionElement.activeSelf);
        Assert.All(CharacterConfig.Config, config => Assert.True(config.Opened));
    }

    [Fact]
    public void AChinaBuildSellsOnlyOnceTheLogoHasConnectedTheStore()
    {
        ContentServiceInstaller.BuildType = BuildType.CHINA;
        DiContainer container = StartGame();

        Player.Tap(BuyButtonPoint);
        Player.RunFrames(2);
        Assert.Empty(StoreStandIn.InitiatedPurchases);

        // What LogoLoadMainMenu does in a China build.
        container.Resolve<InAppController>().Store.Connection();
        Player.Tap(BuyButtonPoint);
        Player.RunFrames(2);
        Assert.Equal(new[] { UnlockAllId }, StoreStandIn.InitiatedPurchases);
    }

    [Fact]
    public void APicnicPutsTheCharacterOnCooldownAndAnAdOpensOnlyAnAdsCharacter()
    {
        StartGame();
        CharacterConfig shurup = Character(CharacterID.Shurup);
        CharacterConfig sazhik = Character(CharacterID.Sazhik);
        Assert.True(shurup.Opened);
        Assert.False(sazhik.Opened);

        shurup.PicnicComplete();
        sazhik.OpenForAds();
        Character(CharacterID.Noodle).OpenForAds();

        Assert.False(shurup.Opened);
        Assert.True(shurup.OnCooldown);
        Assert.True(sazhik.Opened);
        Assert.False(Character(CharacterID.Noodle).Opened);
    }
}
