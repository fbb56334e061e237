using System;
using System.Collections.Generic;
using System.Reflection;
using Common.ContentService;
using InAppPurchasing;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class PurchaseTests : IDisposable
{
    private const string UnlockAllId = "com.torravo.catspicnic.unlockall";

    // GlobalInstaller's purchase and content lines, with the connection-to-store screen prefab.
    private class PurchaseTestInstaller : MonoInstaller
    {
        public GameObject ConnectionToStoreScreenPrefab;

        public override void InstallBindings()
        {
            // The debug log and the internet check are issue 13's (CommonSubmoduleInstaller,
            // InternetConnectionInstaller); until they land the test binds plain ones.
            Container.Bind<IDebugService>().To<DebugLog>().AsSingle();
            Container.Bind<IInternetConnection>().To<Online>().AsSingle();

            InAppPurchasingInstaller.Install(Container, ConnectionToStoreScreenPrefab);
            Installer<ContentServiceInstaller>.Install(Container);
            Container.Instantiate<CharacterConfigHolder>();
        }
    }

    private class DebugLog : IDebugService
    {
        public event Action<string> OnLog;

        public void Initialize()
        {
        }

        public void Dispose()
        {
        }

        public void Log(string message) => OnLog?.Invoke(message);
        public void Log(string message, Color color) => Log(message);
        public void Log(string tag, string message) => Log($"{tag}: {message}");
        public void Log(string tag, string message, Color color) => Log(tag, message);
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
    private GameObject _fullVersionElement;
    private GameObject _disabledOnSubscription;

    public PurchaseTests()
    {
        Player.Reset();
        StoreStandIn.Reset();
        ContentServiceInstaller.BuildType = BuildType.Freemium;
    }

    public void Dispose()
    {
        Player.Reset();
        StoreStandIn.Reset();
        ContentServiceInstaller.BuildType = BuildType.Freemium;
    }

    private static void SetField(object target, string name, object value)
    {
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    // The project context as the game starts it, then a menu scene with the full-version elements.
    private DiContainer StartGame()
    {
        GameObject screenPrefab = Player.Prefab(null, root =>
        {
            var screen = new GameObject("ConnectionToStore");
            screen.transform.SetParent(root.transform);
            screen.SetActive(false);
            SetField(root.AddComponent<InAppController>(), "_connectionToStoreScreen", screen);
        });
        Player.Prefab("ProjectContext", project =>
        {
            project.AddComponent<ProjectContext>();
            project.AddComponent<PurchaseTestInstaller>().ConnectionToStoreScreenPrefab = screenPrefab;
        });
        DiContainer container = ProjectContext.Instance.Container;
        _connectionToStoreScreen = container.Resolve<InAppController>().transform.GetChild(0).gameObject;

        Player.RegisterScene("MainMenu", () =>
        {
            new GameObject("SceneContext").AddComponent<SceneContext>();
            _fullVersionElement = new GameObject("FullVersionElement");
            _fullVersionElement.AddComponent<InAppFullVersionElement>();
            _disabledOnSubscription = new GameObject("DisabledOnSubscription");
            _disabledOnSubscription.AddComponent<DisabledOnSubscription>();
        });
        SceneManager.LoadScene("MainMenu");
        Player.RunFrames(2);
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

        controller.PurchaseProduct(InAppProduct.UnlockAll);

        Assert.True(_connectionToStoreScreen.activeSelf);
        Player.RunFrames(2);
        Assert.Equal(new[] { UnlockAllId }, StoreStandIn.InitiatedPurchases);
        Assert.False(_connectionToStoreScreen.activeSelf);
        Assert.Empty(purchased);
        Assert.False(container.Resolve<IContentService>().IsUnlockAll);
        Assert.True(_fullVersionElement.activeSelf);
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

        controller.PurchaseProduct(InAppProduct.UnlockAll);
        Player.RunFrames(2);

        Assert.Equal(new[] { InAppProduct.UnlockAll }, purchased);
        Assert.True(container.Resolve<IContentService>().IsUnlockAll);
        Assert.False(_connectionToStoreScreen.activeSelf);
        Assert.False(_fullVersionElement.activeSelf);
        Assert.True(_disabledOnSubscription.activeSelf);
        Assert.All(CharacterConfig.Config, config => Assert.True(config.Opened));

        Player.Reset(clearPrefs: false);
        StoreStandIn.Reset();
        container = StartGame();
        Assert.True(container.Resolve<IContentService>().IsUnlockAll);
        Assert.False(_fullVersionElement.activeSelf);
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

        controller.PurchaseProduct(InAppProduct.UnlockAll);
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
        Assert.False(_fullVersionElement.activeSelf);
        Assert.All(CharacterConfig.Config, config => Assert.True(config.Opened));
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
