/*
 * Tests in-app purchasing of the unlock-all product through the game's container, StoreStandIn and
 * the main-menu objects that react to purchases. StartProject restarts the scenes, sets the
 * product's price and captures the connection-to-store screen. StartGame adds the full-version
 * button and elements to the main menu. It also instantiates a buy button through the container,
 * the way the popup manager makes its window. The tests cover what unlocks and what stays visible
 * for an unpaid answer, an approved purchase, a receipt that fails validation, a premium build and
 * a China build. They also check character cooldown and ad unlocking. Dispose asserts that
 * stopping the scenes reported no exceptions.
 */
using System;
using System.Collections.Generic;
using Common.ContentService;
using InAppPurchasing;
using Store;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Zenject;

public class PurchaseTests : IDisposable
{
    private const string UnlockAllId = "com.torravo.catspicnic.unlockall";
    private static readonly Vector2 BuyButtonPoint = new Vector2(0, -200);

    /// <summary>
    /// Captured from InAppController on each StartProject, so a restart always reads the screen
    /// owned by the new controller.
    /// </summary>
    private GameObject _connectionToStoreScreen;
    private GameObject _fullVersionButton;
    private GameObject _fullVersionElement;
    private GameObject _disabledOnSubscription;
    private TextMeshPro _priceLabel;

    public void Dispose()
    {
        Assert.Empty(Scenes.Stop());
    }

    // The game's project context; prefs kept from the run before unless cleared.
    private DiContainer StartProject(bool clearPrefs = true)
    {
        Scenes.Start(clearPrefs);
        // Price metadata for the unlock-all id is set after every start; the label later shows
        // this price without its decimals.
        StoreStandIn.Prices[UnlockAllId] = new ProductMetadata("299,00 ₽", 299m, "RUB");
        _connectionToStoreScreen = (GameObject)GameContent.Get(Scenes.Container.Resolve<InAppController>(), "_connectionToStoreScreen");
        return Scenes.Container;
    }

    // The main menu with the full-version button and elements, then the buy button of the full-version popup.
    private DiContainer StartGame()
    {
        DiContainer container = StartProject();
        GameContent.Scene(LevelId.MainMenu, () =>
        {
            _fullVersionButton = GameContent.Button<FullVersionButtonSound>(new Vector2(0, 200)).gameObject;
            _fullVersionElement = GameContent.Child(null, "FullVersionElement");
            _fullVersionElement.AddComponent<InAppFullVersionElement>();
            _disabledOnSubscription = GameContent.Child(null, "DisabledOnSubscription");
            _disabledOnSubscription.AddComponent<DisabledOnSubscription>();
        });
        Scenes.Load(LevelId.MainMenu);

        // The full-version popup's buy button, made later as the popup manager makes its window.
        GameObject window = Player.Prefab(null, root =>
        {
            var buyButton = GameContent.Button<InAppPurchaseProductButton>(BuyButtonPoint, root.transform);
            GameContent.Set(buyButton, "_productType", InAppProduct.UnlockAll);
            GameContent.Set(buyButton, "_priceTextMeshes", new List<TextMeshPro> { buyButton.gameObject.AddComponent<TextMeshPro>() });
        });
        // The buy button is created through the container so its dependencies are injected; its
        // TextMeshPro is the price label the tests read.
        _priceLabel = container.InstantiatePrefab(window).GetComponentInChildren<TextMeshPro>();
        // One frame lets the newly created button and scene objects run their start-up code before
        // any tap.
        Player.RunFrames(1);
        return container;
    }

    private static CharacterConfig Character(CharacterID character)
    {
        // Returns null when no config matches the id, so tests only pass ids known to
        // CharacterConfig.Config.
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
        // Records whether the connection screen is visible at each state change, giving its
        // visible-then-hidden sequence during a purchase.
        controller.Store.OnConnectionStateChange += state => screenShown.Add(_connectionToStoreScreen.activeSelf);
        Assert.False(_connectionToStoreScreen.activeSelf);

        Player.Tap(BuyButtonPoint);
        Player.RunFrames(2);

        // A purchase is started for the product id even though the store does not approve it.
        Assert.Equal(new[] { UnlockAllId }, StoreStandIn.InitiatedPurchases);
        Assert.Equal(new[] { true, false }, screenShown);
        Assert.Empty(purchased);
        Assert.False(container.Resolve<IContentService>().IsUnlockAll);
        Assert.True(_fullVersionButton.activeSelf);
        Assert.True(_fullVersionElement.activeSelf);
        // "299,00 ₽" from the price metadata is shown as "299 ₽": the label drops the zero
        // decimals.
        Assert.Equal("299 ₽", _priceLabel.text);
        Assert.False(Character(CharacterID.Noodle).Opened);
    }

    [Fact]
    public void AnApprovedPurchaseUnlocksEverythingAndStaysAfterARestart()
    {
        DiContainer container = StartGame();
        var controller = container.Resolve<InAppController>();
        var purchased = new List<InAppProduct>();
        controller.OnPurchaseSuccesses += purchased.Add;
        // Both flags are needed for success; APaidPurchaseWhoseReceiptFailsValidation sets only
        // ApprovePurchases and gets a cancel.
        StoreStandIn.ApprovePurchases = true;
        StoreStandIn.AcceptReceipts = true;

        Player.Tap(BuyButtonPoint);
        Player.RunFrames(2);

        Assert.Equal(new[] { InAppProduct.UnlockAll }, purchased);
        Assert.True(container.Resolve<IContentService>().IsUnlockAll);
        Assert.False(_connectionToStoreScreen.activeSelf);
        Assert.False(_fullVersionButton.activeSelf);
        Assert.False(_fullVersionElement.activeSelf);
        // Objects of DisabledOnSubscription stay active after the unlock-all purchase, unlike the
        // full-version button and element.
        Assert.True(_disabledOnSubscription.activeSelf);
        Assert.Equal("Bought", _priceLabel.text);
        Assert.All(CharacterConfig.Config, config => Assert.True(config.Opened));

        // Restarting with prefs kept must restore unlock-all from storage without a new purchase,
        // which the empty InitiatedPurchases confirms.
        container = StartProject(clearPrefs: false);
        Assert.True(container.Resolve<IContentService>().IsUnlockAll);
        Assert.All(CharacterConfig.Config, config => Assert.True(config.Opened));
        // A full-version element made after the restart hides itself at once, because the content
        // service already reports unlock-all.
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

        // Approved without accepted receipts, the store raises OnPurchaseCancel once and the
        // content stays locked.
        Assert.Equal(1, cancelled);
        Assert.False(container.Resolve<IContentService>().IsUnlockAll);
        Assert.True(_fullVersionElement.activeSelf);
    }

    [Fact]
    public void APremiumBuildHasEverythingUnlockedAndNoAds()
    {
        // Static and set before StartGame so the installer binds the content service for a premium
        // build.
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
        // In a China build the buy tap starts nothing until the store has been connected.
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

        // Finishing a picnic closes Shurup and puts it on cooldown.
        shurup.PicnicComplete();
        sazhik.OpenForAds();
        // Noodle is not an ads character, so OpenForAds leaves it closed while Sazhik opens.
        Character(CharacterID.Noodle).OpenForAds();

        Assert.False(shurup.Opened);
        Assert.True(shurup.OnCooldown);
        Assert.True(sazhik.Opened);
        Assert.False(Character(CharacterID.Noodle).Opened);
    }
}
