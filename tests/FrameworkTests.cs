using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Analytics;
using Common.ContentService;
using Games;
using Games.Basement;
using Games.Fishing;
using SoundsFramework;
using TMPro;
using UnityEngine;
using Xunit;
using Zenject;

public class FrameworkTests : IDisposable
{
    public FrameworkTests()
    {
        Player.Reset();
    }

    public void Dispose()
    {
        Player.Reset();
    }

    private static void SetField(object target, string name, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }

        throw new MissingFieldException(target.GetType().Name, name);
    }

    private static void MainCamera()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
    }

    // An object that takes the pointer as a scene holds it: a box collider and a tk2dUIItem.
    private static GameObject Touchable(string name, Vector3 position)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.position = position;
        gameObject.AddComponent<BoxCollider>();
        gameObject.AddComponent<tk2dUIItem>();
        return gameObject;
    }

    private static void Drag(Vector2 from, Vector2 to)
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

    [Fact]
    public void ATapOnAButtonRunsItsAction()
    {
        Touchable("End", Vector3.zero).AddComponent<EndButton>();

        Player.Tap(Vector2.zero);

        Assert.Equal(1, PlayerPrefs.GetInt("IsEnd"));
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ADisabledButtonTakesNoTap()
    {
        var button = Touchable("End", Vector3.zero).AddComponent<EndButton>();
        button.enabled = false;

        Player.Tap(Vector2.zero);

        Assert.Equal(0, PlayerPrefs.GetInt("IsEnd"));
    }

    // The basement game as its scene holds it: the controller asks for the products one at a time
    // (winProductCount 2: tomato and cucumber, the unlocked ones, in a random order); each product
    // lies on the floor and is dragged to the bucket on layer 8.
    private sealed class Basement
    {
        public BasementController Controller;
        public GameProduct Tomato;
        public GameProduct Cucumber;
        public List<Transform> BasketPivots;
        public TextMeshPro Counter;
        public Transform TomatoGhost;
        public Transform CucumberGhost;

        public GameProduct Requested => Controller.RequestedProduct == ProductId.tomato ? Tomato : Cucumber;
        public GameProduct Other => Controller.RequestedProduct == ProductId.tomato ? Cucumber : Tomato;
        public Transform RequestedGhost => Controller.RequestedProduct == ProductId.tomato ? TomatoGhost : CucumberGhost;
        public Transform OtherGhost => Controller.RequestedProduct == ProductId.tomato ? CucumberGhost : TomatoGhost;
    }

    private static readonly Vector3 TomatoPosition = new Vector3(-4f, -2f, 0f);
    private static readonly Vector3 CucumberPosition = new Vector3(-2f, -2f, 0f);
    private static readonly Vector3 BucketPosition = new Vector3(4f, -2f, 0f);

    private static Basement StartBasement()
    {
        // The product list unlocks its starter products in prefs when first read: read it before
        // the prefs are cleared, so that only the two unlocked below are asked for.
        List<ProductConfig> products = ProductConfig.Config;
        Scenes.Start();
        DiContainer container = Scenes.Container;
        Installer<CommonSubmoduleInstaller>.Install(container);
        container.BindInterfacesAndSelfTo<SoundSavedSettings>().AsSingle();
        container.Bind<SoundManager>().FromNewComponentOnNewGameObject().AsSingle();
        container.Bind<IContentService>().To<PaidContentService>().AsSingle();
        AnalyticsController.Init(new AppMetricaService());
        foreach (ProductId product in new[] { ProductId.tomato, ProductId.cucumber })
        {
            ProductConfig config = products.Find(entry => entry.Product == product);
            config.IsUnlocked = true;
            config.IsJustUnlocked = false;
        }

        var basement = new Basement();
        Scenes.Scene(LevelId.GameBasement, () => BuildBasement(basement));
        Scenes.Load(LevelId.GameBasement);
        // The request bubble grows for 1.5 s before the request is set.
        Player.RunSeconds(2f);
        return basement;
    }

    private static void BuildBasement(Basement basement)
    {
        MainCamera();
        tk2dCamera camera = Camera.main.gameObject.AddComponent<tk2dCamera>();
        new GameObject("HelpController").AddComponent<HelpController>();

        var sounds = new GameObject("ActionSounds").AddComponent<ActionSoundController>();
        SetField(sounds, "_rightSounds", new List<string> { "v_d_berries_rightTap2" });
        SetField(sounds, "_wrongSounds", new List<string> { "gameCommon_wrongAction" });

        var character = new GameObject("Character").AddComponent<BasementCharacter>();
        SetField(character, "_armHappy", character.gameObject.AddComponent<tk2dSprite>());
        SetField(character, "_faceHappy", new GameObject("FaceHappy").AddComponent<tk2dSprite>());
        SetField(character, "_faceBase", new GameObject("FaceBase").AddComponent<tk2dSprite>());

        var bucket = new GameObject("Bucket");
        bucket.layer = 8;
        bucket.transform.position = BucketPosition;
        bucket.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        var basementBucket = bucket.AddComponent<BasementBucket>();
        SetField(basementBucket, "particles", bucket.AddComponent<ParticleSystem>());

        basement.TomatoGhost = Ghost("TomatoGhost");
        basement.CucumberGhost = Ghost("CucumberGhost");
        basement.Tomato = Product(ProductId.tomato, TomatoPosition, basementBucket, basement.TomatoGhost);
        basement.Cucumber = Product(ProductId.cucumber, CucumberPosition, basementBucket, basement.CucumberGhost);
        var wishes = new List<GameProduct>
        {
            Player.Prefab(null, root => Product(root, ProductId.tomato, basementBucket, null)).GetComponent<GameProduct>(),
            Player.Prefab(null, root => Product(root, ProductId.cucumber, basementBucket, null)).GetComponent<GameProduct>()
        };

        basement.BasketPivots = new List<Transform> { Point("BasketPivot0", BucketPosition), Point("BasketPivot1", BucketPosition + Vector3.up * 0.5f) };
        basement.Counter = new GameObject("Counter").AddComponent<TextMeshPro>();
        var controller = new GameObject("BasementController").AddComponent<BasementController>();
        SetField(controller, "winProductCount", 2);
        SetField(controller, "counterProgressBar", new GameObject("Progress").AddComponent<tk2dUIProgressBar>());
        SetField(controller, "counterVisualizer", basement.Counter);
        SetField(controller, "mainCamera", camera);
        SetField(controller, "productWishPrefabs", wishes);
        SetField(controller, "productsInScene", new List<GameProduct> { basement.Tomato, basement.Cucumber });
        SetField(controller, "basketUpPathPivotLeft", Point("BasketLeft", BucketPosition + new Vector3(-1f, 2f, 0f)));
        SetField(controller, "basketUpPathPivotRight", Point("BasketRight", BucketPosition + new Vector3(1f, 2f, 0f)));
        SetField(controller, "basketProductPivots", basement.BasketPivots);
        SetField(controller, "character", character.transform);
        SetField(controller, "bubbleParent", Point("BubbleParent", new Vector3(0f, 3f, 0f)));
        SetField(controller, "bubble", Point("Bubble", new Vector3(0f, 3f, 0f)));
        SetField(controller, "basket", Point("Basket", BucketPosition));
        SetField(controller, "productBubbleSetupPoint", Point("BubbleSetupPoint", new Vector3(0f, 3f, 0f)));
        SetField(controller, "_char", character);
        basement.Controller = controller;
    }

    private static Transform Ghost(string name)
    {
        var ghost = new GameObject(name);
        ghost.SetActive(false);
        return ghost.transform;
    }

    private static Transform Point(string name, Vector3 position)
    {
        var point = new GameObject(name).transform;
        point.position = position;
        return point;
    }

    private static GameProduct Product(ProductId productId, Vector3 position, BasementBucket bucket, Transform helpGhost)
    {
        var product = new GameObject(productId.ToString());
        product.transform.position = position;
        return Product(product, productId, bucket, helpGhost);
    }

    private static GameProduct Product(GameObject product, ProductId productId, BasementBucket bucket, Transform helpGhost)
    {
        product.AddComponent<BoxCollider>();
        product.AddComponent<tk2dUIItem>();
        var gameProduct = product.AddComponent<GameProduct>();
        SetField(gameProduct, "_productID", productId);
        SetField(gameProduct, "_basket", bucket);
        SetField(gameProduct, "helpGhost", helpGhost);
        SetField(gameProduct, "helpGhostTarget", bucket.transform);
        return gameProduct;
    }

    [Fact]
    public void ADropOnTheBucketPutsTheRequestedProductInTheBasket()
    {
        Basement basement = StartBasement();
        GameProduct requested = basement.Requested;

        Drag(requested.transform.position, BucketPosition);
        Assert.False(requested.DragInProgress);
        Player.RunSeconds(2f);

        // Asked once: a second Compare would have taken the next request too.
        Assert.Equal("1", basement.Counter.text);
        Assert.Equal(basement.BasketPivots[0].position, requested.transform.position);
        Assert.False(requested.DragEnabled);
        Assert.False(requested.Collider.enabled);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ADropThatMissesTakesTheProductBackToItsPlace()
    {
        Basement basement = StartBasement();
        GameProduct other = basement.Other;
        Vector3 origin = other.transform.position;

        Drag(origin, new Vector2(0f, -4f));
        Assert.True(other.transform.position.y < origin.y - 1f);
        Player.RunSeconds(1f);

        Assert.Equal(origin, other.transform.position);
        Assert.Equal("2", basement.Counter.text);
        Assert.True(other.DragEnabled);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ATapChecksTheProductAgainstItsOwnBucket()
    {
        Basement basement = StartBasement();
        GameProduct other = basement.Other;
        GameProduct requested = basement.Requested;

        Player.Tap(other.transform.position);
        Player.RunSeconds(1f);
        Assert.Equal("2", basement.Counter.text);

        Player.Tap(requested.transform.position);
        Player.RunSeconds(2f);
        Assert.Equal("1", basement.Counter.text);
        Assert.Equal(basement.BasketPivots[0].position, requested.transform.position);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void AfterThreeIdleSecondsHelpShowsTheRequestedProductAndATouchHidesIt()
    {
        Basement basement = StartBasement();
        Player.RunSeconds(1f);
        Assert.False(basement.RequestedGhost.gameObject.activeSelf);

        Player.RunSeconds(2f);
        // Only the requested product offers help: its ghost moves toward the bucket.
        Assert.True(basement.RequestedGhost.gameObject.activeSelf);
        Assert.False(basement.OtherGhost.gameObject.activeSelf);

        Player.Press(new Vector2(0f, 5f));
        Player.RunFrames(1);
        Assert.False(basement.RequestedGhost.gameObject.activeSelf);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void APooledObjectComesBackInactiveAndIsReused()
    {
        var parent = new GameObject("Water").transform;
        var sample = new GameObject("Fish");
        SetField(sample.AddComponent<FishController>(), "collider", sample.AddComponent<BoxCollider>());
        var pool = new GenericPool<BaseObjectInWater>(null, sample, 1, parent);

        BaseObjectInWater fish = pool.GetObjectFromPool();
        fish.Pool = pool;
        fish.Catch(new GameObject("Hook").transform);
        fish.Release();

        Assert.False(fish.gameObject.activeSelf);
        Assert.Same(parent, fish.transform.parent);
        Assert.Same(fish, pool.GetObjectFromPool());
        Assert.True(fish.gameObject.activeSelf);
        // Catch turned the collider off; coming out of the pool turns it on again.
        Assert.True(fish.Collider.enabled);
        Assert.IsType<FishController>(pool.GetOrigin());
        Assert.NotSame(fish, pool.GetObjectFromPool());
    }

    [Fact]
    public void APrefsValueSurvivesARestart()
    {
        new GameObject("Timer").AddComponent<TimerCounterToFirstInapp>();
        Player.RunSeconds(2f);
        Player.Pause(true);

        Player.Reset(false);
        var timer = new GameObject("Timer").AddComponent<TimerCounterToFirstInapp>();

        Assert.InRange(timer.TimeInSecondsBeforeInApp, 1.9f, 2.1f);
    }

    [Fact]
    public void EncryptToBase64GivesTheSameKeyEveryTime()
    {
        string key = "Gameplay.CountPlayedCycles".EncryptToBase64();

        Assert.Equal(key, StringExtensions.EncryptToBase64("Gameplay.CountPlayedCycles"));
        Assert.Equal("Gameplay.CountPlayedCycles", Encoding.UTF8.GetString(Convert.FromBase64String(key)));
        Assert.NotEqual(key, "Gameplay.CountPlayedBerriesCycles".EncryptToBase64());
    }
}
