/*
 * Checks the shared test machinery and a few game parts it drives: taps and drags on buttons, drop
 * targets, object pooling, prefs that last across a restart, the aspect ratio choice and key
 * encoding. The basement and berries games are rebuilt in code from plain GameObjects, with their
 * private fields filled by name through GameContent.Set, then loaded through Scenes so their
 * controllers run over frames. The constructor resets Player, each scene-based helper calls
 * Scenes.Start itself, and Dispose stops Scenes after every test. Many tests end by asserting that
 * Player.Exceptions is empty, so an exception recorded while frames ran fails the test even when
 * the checked state is right.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Games;
using Games.Basement;
using Games.Berries;
using Games.Brushwood;
using Games.Fishing;
using TMPro;
using UnityEngine;
using Xunit;

public class FrameworkTests : IDisposable
{
    public FrameworkTests()
    {
        // Every test starts from Player.Reset. ADisabledButtonTakesNoTap relies on IsEnd reading 0
        // from this fresh start.
        Player.Reset();
    }

    public void Dispose()
    {
        Scenes.Stop();
    }

    [Fact]
    public void ATapOnAButtonRunsItsAction()
    {
        // The button and the tap share the origin. EndButton's action shows up as IsEnd set to 1.
        GameContent.Button<EndButton>(Vector2.zero);

        Player.Tap(Vector2.zero);

        Assert.Equal(1, PlayerPrefs.GetInt("IsEnd"));
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ADisabledButtonTakesNoTap()
    {
        var button = GameContent.Button<EndButton>(Vector2.zero);
        // Only the component is disabled; its GameObject stays active, and that alone stops the
        // tap.
        button.enabled = false;

        Player.Tap(Vector2.zero);

        Assert.Equal(0, PlayerPrefs.GetInt("IsEnd"));
    }

    // The basement game as its scene holds it: the controller asks for the products one at a time
    // (winProductCount 2: tomato and cucumber, the unlocked ones, in a random order); each product
    // lies on the floor and is dragged to the bucket on layer 8.
    private sealed class Basement
    {
        /// <summary>
        /// Filled by BuildBasement, which runs inside Scenes.Load, so these fields are unset until
        /// the scene has loaded.
        /// </summary>
        public BasementController Controller;
        public GameProduct Tomato;
        public GameProduct Cucumber;
        public List<Transform> BasketPivots;
        public TextMeshPro Counter;
        public Transform TomatoGhost;
        public Transform CucumberGhost;

        /// <summary>
        /// These four follow whatever the controller asks for right now and treat any request other
        /// than tomato as cucumber. Read them only after the request is set; StartBasement waits
        /// for that.
        /// </summary>
        public GameProduct Requested => Controller.RequestedProduct == ProductId.tomato ? Tomato : Cucumber;
        public GameProduct Other => Controller.RequestedProduct == ProductId.tomato ? Cucumber : Tomato;
        public Transform RequestedGhost => Controller.RequestedProduct == ProductId.tomato ? TomatoGhost : CucumberGhost;
        public Transform OtherGhost => Controller.RequestedProduct == ProductId.tomato ? CucumberGhost : TomatoGhost;
    }

    /// <summary>
    /// The bucket's 2x2 collider is centred on BucketPosition, so a drop must end within one unit
    /// of it on x and y to land.
    /// </summary>
    private static readonly Vector3 TomatoPosition = new Vector3(-4f, -2f, 0f);
    private static readonly Vector3 CucumberPosition = new Vector3(-2f, -2f, 0f);
    private static readonly Vector3 BucketPosition = new Vector3(4f, -2f, 0f);

    private static Basement StartBasement()
    {
        // The product list unlocks its starter products in prefs when first read: read it before
        // the prefs are cleared, so that only the two unlocked below are asked for.
        List<ProductConfig> products = ProductConfig.Config;
        Scenes.Start();
        foreach (ProductId product in new[] { ProductId.tomato, ProductId.cucumber })
        {
            // Only these two get IsUnlocked true and IsJustUnlocked false.
            ProductConfig config = products.Find(entry => entry.Product == product);
            config.IsUnlocked = true;
            config.IsJustUnlocked = false;
        }

        var basement = new Basement();
        // The builder closes over basement and fills it during the load; the same object is
        // returned.
        GameContent.Scene(LevelId.GameBasement, () => BuildBasement(basement));
        Scenes.Load(LevelId.GameBasement);
        // The request bubble grows for 1.5 s before the request is set.
        Player.RunSeconds(2f);
        return basement;
    }

    /// <summary>
    /// Field names passed to GameContent.Set must match the game's private fields exactly.
    /// </summary>
    private static void BuildBasement(Basement basement)
    {
        Scenes.MainCamera();
        // This tk2dCamera is also handed to the controller as mainCamera.
        tk2dCamera camera = Camera.main.gameObject.AddComponent<tk2dCamera>();
        new GameObject("HelpController").AddComponent<HelpController>();

        var sounds = new GameObject("ActionSounds").AddComponent<ActionSoundController>();
        GameContent.Set(sounds, "_rightSounds", new List<string> { "v_d_berries_rightTap2" });
        GameContent.Set(sounds, "_wrongSounds", new List<string> { "gameCommon_wrongAction" });

        var character = new GameObject("Character").AddComponent<BasementCharacter>();
        GameContent.Set(character, "_armHappy", character.gameObject.AddComponent<tk2dSprite>());
        GameContent.Set(character, "_faceHappy", new GameObject("FaceHappy").AddComponent<tk2dSprite>());
        GameContent.Set(character, "_faceBase", new GameObject("FaceBase").AddComponent<tk2dSprite>());

        // The bucket is the drop target: layer 8 and a 2x2x1 box at BucketPosition.
        var bucket = new GameObject("Bucket");
        bucket.layer = 8;
        bucket.transform.position = BucketPosition;
        bucket.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        var basementBucket = bucket.AddComponent<BasementBucket>();
        GameContent.Set(basementBucket, "particles", bucket.AddComponent<ParticleSystem>());

        // The ghosts start inactive, so the help test can see which one the game turns on.
        basement.TomatoGhost = Ghost("TomatoGhost");
        basement.CucumberGhost = Ghost("CucumberGhost");
        basement.Tomato = Product(ProductId.tomato, TomatoPosition, basementBucket, basement.TomatoGhost);
        basement.Cucumber = Product(ProductId.cucumber, CucumberPosition, basementBucket, basement.CucumberGhost);
        // Wish products come from Player.Prefab and have no help ghost, unlike the two products on
        // the floor.
        var wishes = new List<GameProduct>
        {
            Player.Prefab(null, root => Product(root, ProductId.tomato, basementBucket, null)).GetComponent<GameProduct>(),
            Player.Prefab(null, root => Product(root, ProductId.cucumber, basementBucket, null)).GetComponent<GameProduct>()
        };

        // Two pivots 0.5 apart upward. The first accepted product lands on pivot 0, as
        // ATapChecksTheProductAgainstItsOwnBucket asserts.
        basement.BasketPivots = new List<Transform> { Point("BasketPivot0", BucketPosition), Point("BasketPivot1", BucketPosition + Vector3.up * 0.5f) };
        basement.Counter = new GameObject("Counter").AddComponent<TextMeshPro>();
        var controller = new GameObject("BasementController").AddComponent<BasementController>();
        // With winProductCount at 2 the counter reads "2" at the start and "1" after one right
        // product, as the tests check.
        GameContent.Set(controller, "winProductCount", 2);
        GameContent.Set(controller, "counterProgressBar", new GameObject("Progress").AddComponent<tk2dUIProgressBar>());
        GameContent.Set(controller, "counterVisualizer", basement.Counter);
        GameContent.Set(controller, "mainCamera", camera);
        GameContent.Set(controller, "productWishPrefabs", wishes);
        GameContent.Set(controller, "productsInScene", new List<GameProduct> { basement.Tomato, basement.Cucumber });
        GameContent.Set(controller, "basketUpPathPivotLeft", Point("BasketLeft", BucketPosition + new Vector3(-1f, 2f, 0f)));
        GameContent.Set(controller, "basketUpPathPivotRight", Point("BasketRight", BucketPosition + new Vector3(1f, 2f, 0f)));
        GameContent.Set(controller, "basketProductPivots", basement.BasketPivots);
        GameContent.Set(controller, "character", character.transform);
        GameContent.Set(controller, "bubbleParent", Point("BubbleParent", new Vector3(0f, 3f, 0f)));
        GameContent.Set(controller, "bubble", Point("Bubble", new Vector3(0f, 3f, 0f)));
        GameContent.Set(controller, "basket", Point("Basket", BucketPosition));
        GameContent.Set(controller, "productBubbleSetupPoint", Point("BubbleSetupPoint", new Vector3(0f, 3f, 0f)));
        GameContent.Set(controller, "_char", character);
        basement.Controller = controller;
    }

    /// <summary>
    /// Made inactive so that only the game's help can show it.
    /// </summary>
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

    /// <summary>
    /// Creates a GameObject named after the product at the given position and passes it to the
    /// overload below.
    /// </summary>
    private static GameProduct Product(ProductId productId, Vector3 position, BasementBucket bucket, Transform helpGhost)
    {
        var product = new GameObject(productId.ToString());
        product.transform.position = position;
        return Product(product, productId, bucket, helpGhost);
    }

    /// <summary>
    /// The BoxCollider and tk2dUIItem let the product take taps and drags. Both _basket and
    /// helpGhostTarget point at the same bucket, so help guides toward the bucket that accepts
    /// drops.
    /// </summary>
    private static GameProduct Product(GameObject product, ProductId productId, BasementBucket bucket, Transform helpGhost)
    {
        product.AddComponent<BoxCollider>();
        product.AddComponent<tk2dUIItem>();
        var gameProduct = product.AddComponent<GameProduct>();
        GameContent.Set(gameProduct, "_productID", productId);
        GameContent.Set(gameProduct, "_basket", bucket);
        GameContent.Set(gameProduct, "helpGhost", helpGhost);
        GameContent.Set(gameProduct, "helpGhostTarget", bucket.transform);
        return gameProduct;
    }

    // The berries game as its scene holds it: a bush sample (two red berries and a blue one) that
    // the controller pools through the container and sets on its pivot, and the basket on layer 8.
    private static BerriesBush StartBerries()
    {
        Scenes.Start();
        // The first berries cycle asks for red.
        GameController.CompletedBerriesGameCycles.Value = 0;

        // Captured by the builder, which runs inside Scenes.Load, so it is null until that call
        // returns.
        Transform bushPivot = null;
        GameContent.Scene(LevelId.GameBerries, () =>
        {
            Scenes.MainCamera();
            bushPivot = Point("BushPivot", new Vector3(-3f, 0f, 0f));
            var sounds = new GameObject("ActionSounds").AddComponent<ActionSoundController>();
            GameContent.Set(sounds, "_rightSounds", new List<string> { "v_d_berries_rightTap2" });
            var character = new GameObject("Character").AddComponent<BerriesCharacter>();
            foreach (string sprite in new[] { "_faceBase", "_faceHappy", "_faceWrong", "_armsBase", "_armsHappy" })
            {
                GameContent.Set(character, sprite, new GameObject(sprite).AddComponent<tk2dSprite>());
            }

            var basketObject = new GameObject("Basket");
            basketObject.layer = 8;
            basketObject.transform.position = BucketPosition;
            basketObject.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
            var basket = basketObject.AddComponent<BerryBasket>();
            GameContent.Set(basket, "particles", basketObject.AddComponent<ParticleSystem>());
            GameContent.Set(basket, "leftPathPoint", Point("Left", BucketPosition + new Vector3(-1f, 2f, 0f)));
            GameContent.Set(basket, "rightPathPoint", Point("Right", BucketPosition + new Vector3(1f, 2f, 0f)));
            GameContent.Set(basket, "pivots", new List<Transform> { Point("BasketPivot", BucketPosition) });
            foreach (string label in new[] { "redLabel", "blueLabel", "raspberryLabel" })
            {
                GameContent.Set(basket, label, Point(label, BucketPosition));
            }

            var bush = new GameObject("Bush");
            // The sample is kept inactive. StartBerries returns the bush found under bushPivot
            // after the load, not this object.
            bush.SetActive(false);
            // Two reds and one blue. After one red is put away, the bush keeps two berries.
            var berries = new List<BerryController>
            {
                Berry(bush.transform, BerriesID.Red, new Vector3(-1f, 0f, 0f), basket),
                Berry(bush.transform, BerriesID.Blue, Vector3.zero, basket),
                Berry(bush.transform, BerriesID.Red, new Vector3(1f, 0f, 0f), basket)
            };
            GameContent.Set(bush.AddComponent<BerriesBush>(), "berries", berries);

            var controller = new GameObject("BerriesGameController").AddComponent<BerriesGameController>();
            GameContent.Set(controller, "basket", basket);
            GameContent.Set(controller, "_bushes", new List<BerriesBush> { bush.GetComponent<BerriesBush>() });
            GameContent.Set(controller, "bushesPivots", new List<Transform> { bushPivot });
        });
        Scenes.Load(LevelId.GameBerries);
        return bushPivot.GetComponentInChildren<BerriesBush>();
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps localPosition as an offset from the bush.
    /// </summary>
    private static BerryController Berry(Transform bush, BerriesID berryId, Vector3 localPosition, BerryBasket basket)
    {
        var berry = new GameObject(berryId.ToString());
        berry.transform.SetParent(bush, false);
        berry.transform.localPosition = localPosition;
        berry.AddComponent<BoxCollider>();
        berry.AddComponent<tk2dUIItem>();
        var berryController = berry.AddComponent<BerryController>();
        GameContent.Set(berryController, "_berry", berryId);
        GameContent.Set(berryController, "_basket", basket);
        // Each berry gets its own new, active Ghost as help, unlike the basement's inactive
        // ghosts.
        GameContent.Set(berryController, "_helpObject", new GameObject("Ghost").transform);
        GameContent.Set(berryController, "_helpGhostTarget", basket.transform);
        return berryController;
    }

    [Fact]
    public void ADropOnTheBasketPutsTheAskedBerryInIt()
    {
        BerriesBush bush = StartBerries();
        // Red is the colour asked for at cycle 0.
        BerryController red = bush.Berries.Find(berry => berry.BerryID == BerriesID.Red);

        // The drag ends within the call, so DragInProgress is already false before any frames run.
        Scenes.Drag(red.transform.position, BucketPosition);
        Assert.False(red.DragInProgress);
        Player.RunSeconds(1f);

        // Once accepted, the berry is reparented to the basket's only pivot and sits exactly on
        // it. It has left the bush's list (3 to 2) and can no longer be dragged or hit.
        Transform basketPivot = red.transform.parent;
        Assert.Equal("BasketPivot", basketPivot.name);
        Assert.Equal(basketPivot.position, red.transform.position);
        Assert.Equal(2, bush.Berries.Count);
        Assert.False(red.DragEnabled);
        Assert.False(red.Collider.enabled);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ADropGoesToTheTargetFoundUnderTheItem()
    {
        // An item with no target of its own: only the collider search can place it.
        Scenes.MainCamera();
        // The hand has a 2x2 box at BucketPosition; the stick, built as a button at the origin, is
        // dragged onto it.
        var hand = new GameObject("Hand");
        hand.transform.position = BucketPosition;
        hand.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        hand.AddComponent<BrushwoodCharacterHand>();
        var stick = GameContent.Button<GameDragAndClickItem<int, BrushwoodCharacterHand>>(Vector2.zero);

        Scenes.Drag(Vector2.zero, BucketPosition);
        Player.RunSeconds(1f);

        // Ending exactly at BucketPosition shows that the stick was placed on the hand found under
        // it.
        Assert.Equal(BucketPosition, stick.transform.position);
        Assert.Empty(Player.Exceptions);
    }

    [Fact]
    public void ADropThatMissesTakesTheProductBackToItsPlace()
    {
        Basement basement = StartBasement();
        // Other is the product not asked for, so the missed drop cannot count.
        GameProduct other = basement.Other;
        Vector3 origin = other.transform.position;

        // The drop at (0,-4) misses the bucket. Right after the drag, the product has followed the
        // pointer down by more than a unit.
        Scenes.Drag(origin, new Vector2(0f, -4f));
        Assert.True(other.transform.position.y < origin.y - 1f);
        Player.RunSeconds(1f);

        // A second later it is back at its origin, the counter still reads "2", and it can be
        // dragged again.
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

        // Tapping the wrong product leaves the counter at "2". Tapping the requested one sends it
        // to the bucket, so the counter reads "1" and the product sits on pivot 0.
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
        // This second comes on top of the two that StartBasement already ran; no help is showing
        // yet.
        Player.RunSeconds(1f);
        Assert.False(basement.RequestedGhost.gameObject.activeSelf);

        Player.RunSeconds(2f);
        // Only the requested product offers help: its ghost moves toward the bucket.
        Assert.True(basement.RequestedGhost.gameObject.activeSelf);
        Assert.False(basement.OtherGhost.gameObject.activeSelf);

        // A press at (0,5), away from every object, is enough to hide the help within one frame.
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
        GameContent.Set(sample.AddComponent<FishController>(), "collider", sample.AddComponent<BoxCollider>());
        // One FishController sample, with Water as the parent that released objects return to.
        var pool = new GenericPool<BaseObjectInWater>(null, sample, 1, parent);

        BaseObjectInWater fish = pool.GetObjectFromPool();
        // The pool is given to the fish before Release; afterwards the fish is inactive and back
        // under Water.
        fish.Pool = pool;
        fish.Catch(new GameObject("Hook").transform);
        fish.Release();

        Assert.False(fish.gameObject.activeSelf);
        Assert.Same(parent, fish.transform.parent);
        // The next Get hands back that same fish, active again. GetOrigin gives the sample's
        // FishController, and with the only free object taken, a further Get returns a different
        // object.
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
        // The timer runs for two seconds and Player pauses before Player.Reset(false) restarts. A
        // new timer then reads about 2 s, so the time must already be stored when the pause
        // happens.
        new GameObject("Timer").AddComponent<TimerCounterToFirstInapp>();
        Player.RunSeconds(2f);
        Player.Pause(true);

        Player.Reset(false);
        var timer = new GameObject("Timer").AddComponent<TimerCounterToFirstInapp>();

        Assert.InRange(timer.TimeInSecondsBeforeInApp, 1.9f, 2.1f);
    }

    [Fact]
    public void TheAspectRatioIsTheListedOneNearestToTheScreenInEitherOrientation()
    {
        // 2436x1125 is landscape, 2436/1125 ≈ 2.17, and maps to ratio_217x100. 1536x2048 is
        // portrait, and 2048/1536 = 4/3 maps to ratio_4x3, so the long side is divided by the
        // short side in both orientations.
        Player.ScreenSize = new Vector2Int(2436, 1125);
        Assert.Equal(DeviceAspectRatio.ratio_217x100, DeviceInfo.DeviceAspectRatio);

        Player.ScreenSize = new Vector2Int(1536, 2048);
        Assert.Equal(DeviceAspectRatio.ratio_4x3, DeviceInfo.DeviceAspectRatio);
    }

    [Fact]
    public void EncryptToBase64GivesTheSameKeyEveryTime()
    {
        // The extension and static call forms agree. The second assert shows the key is plain
        // Base64 of the UTF-8 text, so equal inputs give equal keys and different inputs give
        // different ones.
        string key = "Gameplay.CountPlayedCycles".EncryptToBase64();

        Assert.Equal(key, StringExtensions.EncryptToBase64("Gameplay.CountPlayedCycles"));
        Assert.Equal("Gameplay.CountPlayedCycles", Encoding.UTF8.GetString(Convert.FromBase64String(key)));
        Assert.NotEqual(key, "Gameplay.CountPlayedBerriesCycles".EncryptToBase64());
    }
}
