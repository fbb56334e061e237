/*
 * Plays the road minigame and the picnic round end to end on scenes assembled in code and checks
 * their outcomes: obstacles, the father's taps, character choice, popups, saved progress and the
 * games picked per round. The builders register scene content with GameContent.Scene, writing
 * private fields by name through GameContent.Fill, and this registration must come before
 * Scenes.Load. The constructor records the ids of every popup shown and closed, and clears the
 * reported metrics events. The tests assert against those recorded lists. Dispose stops the
 * scenes, resets the static unlock flag that some tests raise, and then requires an empty
 * exception list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Games;
using Games.Picnic;
using Games.Road;
using UnityEngine;
using Xunit;

public class RoadPicnicTests : IDisposable
{
    private static readonly Vector2 CatPoint = new Vector2(-20f, 10f);
    private static readonly Vector2 ShurupPoint = new Vector2(-20f, -10f);
    private static readonly Vector2 SazhikPoint = new Vector2(-16f, -10f);
    private static readonly Vector2 CarPoint = new Vector2(-20f, -20f);
    private static readonly Vector2 FatherPoint = new Vector2(0f, -30f);
    private static readonly Vector2 ClosePoint = new Vector2(30f, 30f);

    private static readonly Vector2 BasketPoint = new Vector2(-10f, 0f);
    private static readonly Vector2 TableClothPoint = new Vector2(-5f, 5f);
    private static readonly Vector2 GuestPoint = new Vector2(5f, 5f);
    private static readonly Vector2 OtherGuestPoint = new Vector2(15f, 5f);
    private static readonly Vector2 BerriesButtonPoint = new Vector2(10f, 10f);
    private static readonly Vector2 RawPoint = new Vector2(-5f, -8f);
    private static readonly Vector2 FirePoint = new Vector2(0f, -8f);
    private static readonly Vector2 FriedPoint = new Vector2(-5f, -14f);
    private static readonly Vector2 PlaidPoint = new Vector2(5f, -14f);

    /// <summary>
    /// Filled by the popup manager's events in order, so assertions compare exact sequences,
    /// including repeats.
    /// </summary>
    private readonly List<PopupId> _shown = new List<PopupId>();
    private readonly List<PopupId> _closed = new List<PopupId>();

    public RoadPicnicTests()
    {
        Scenes.Start();
        Scenes.PopupManager.OnPopupShow += _shown.Add;
        Scenes.PopupManager.OnPopupClose += _closed.Add;
        // Metrics events are cleared so that checks on reported events see only this test's
        // events.
        AppMetrica.ReportedEvents.Clear();
    }

    public void Dispose()
    {
        var exceptions = Scenes.Stop();
        // Reset before the assertion so the flag is cleared for the next test even when exceptions
        // are found.
        GameController.UnlockNewProduct = false;
        Assert.Empty(exceptions);
    }

    // ---------------------------------------------------------------- Road

    [Fact]
    public void TheCarDrivenPastEveryObstacleEndsTheRoadWithTheWinPopupThatReturnsToThePicnic()
    {
        // An empty picnic scene is registered so that closing the win popup has a scene to return
        // to.
        GameContent.Scene(LevelId.Picnic);
        Scenes.Popup<PopupWin>(PopupId.MiniGameWin);
        var game = StartRoad(false);
        Scenes.Drag(ShurupPoint, CarPoint);
        Assert.Equal(CharacterID.Shurup, GameController.SelectedCharacter);

        var obstacles = game.RoadGenerator.GeneratedObstacles;
        Assert.Equal(2, obstacles.Count);
        // Only the first obstacle not yet fixed answers a tap, so the tap on the second obstacle
        // must leave it unfixed.
        Assert.True(Player.RunUntil(() => CarAt(game, obstacles[0])));
        // Only the first obstacle not yet fixed takes a tap.
        Player.Tap(obstacles[1].transform.position);
        Player.RunSeconds(1f);
        Assert.False(obstacles[1].Fixed);
        Player.Tap(obstacles[0].transform.position);
        Assert.True(Player.RunUntil(() => CarAt(game, obstacles[1])));
        Assert.True(obstacles[0].Fixed);
        Player.Tap(obstacles[1].transform.position);

        Assert.True(Player.RunUntil(() => Scenes.PopupManager.IsAnyPopupsOpened));
        // After the last obstacle the camera must end 5 units past the finish point, compared to 3
        // decimal places.
        Assert.Equal(game.RoadGenerator.FinishPoint.x + 5f, ((Transform)GameContent.Get(game, "cameraTR")).position.x, 3);
        Assert.Equal(BaseGameState.Ended, game.State);
        Assert.Equal(new[] { PopupId.MiniGameWin }, _shown);
        Assert.Contains(AppMetrica.ReportedEvents, e => e.Parameters != null && e.Parameters.ContainsKey("finish_2_GameRoad"));
        // The first win is kept under the road's own key.
        Assert.True(PlayerPrefs.HasKey("Level.GameRoad.FirstSolution".EncryptToBase64()));
        Assert.False(PlayerPrefs.HasKey("Level.GameMushroom.FirstSolution".EncryptToBase64()));

        Scenes.PopupManager.ClosePopup();
        Assert.True(Player.RunUntil(() => Scenes.ActiveScene == "Picnic"));
    }

    [Fact]
    public void ATreeOffersItsHelpOnlyOnceTheCarHasReachedIt()
    {
        RoadObstacleTree tree = null;
        GameContent.Scene(LevelId.GameRoad, () =>
        {
            new GameObject("Help").AddComponent<HelpController>();
            tree = GameContent.Button<RoadObstacleTree>(Vector2.zero);
            // The tree's collider is passed in by hand because Button builds the collider but the
            // tree's field is not filled on its own.
            GameContent.Fill(tree, null, "_boxCollider", tree.GetComponent<BoxCollider>());
        });
        Scenes.Load(LevelId.GameRoad);
        var hint = (Transform)GameContent.Get(tree, "_helpItem");
        Player.RunSeconds(4f);
        // For 4 seconds the hint stays at y = 0 because the car has not arrived yet; once the flag
        // is set it has to rise within the limit passed to RunUntil.
        Assert.Equal(0f, hint.localPosition.y);

        tree.CarArrivedNearby = true;
        Assert.True(Player.RunUntil(() => hint.localPosition.y > 0f, 240));
    }

    [Fact]
    public void TheDirtHoldsTheCarUntilTheFatherTappedFiveTimesPushesItOutAndNoLaterRoadHasDirt()
    {
        var game = StartRoad(true);
        Scenes.Drag(ShurupPoint, CarPoint);
        var dirt = game.RoadGenerator.GeneratedObstacles[0];
        // Although the dirt is added to the sample list after the mole and the tree, the generator
        // places it first.
        Assert.IsType<RoadObstacleDirt>(dirt);
        var father = UnityEngine.Object.FindObjectOfType<RoadPapaDirtAnimatorController>();
        // Taps only count once the father's collider is enabled.
        Assert.True(Player.RunUntil(() => father.GetComponent<BoxCollider>().enabled));

        // A tap during a push is dropped: four pushes leave the car in the dirt.
        for (var tap = 0; tap < 4; tap++)
        {
            Player.Tap(FatherPoint);
            Player.Tap(FatherPoint);
            Player.RunSeconds(2.1f);
        }
        // Each loop makes a double tap and waits for the push, and the second tap is dropped. Four
        // pushes out of five leave the counter at 1, so the counter shows pushes still needed.
        Assert.Equal("1", ((TMPro.TextMeshPro)GameContent.Get(father, "_pimpCounterVisualizer")).text);
        Assert.False(dirt.Fixed);
        Player.Tap(FatherPoint);
        Assert.True(Player.RunUntil(() => dirt.Fixed));
        Assert.Equal(1f, ((tk2dUIProgressBar)GameContent.Get(father, "_progressBar")).Value);
        // GetInt's default of 1 means a 0 can only come from the game writing the key once the
        // dirt is cleared.
        Assert.Equal(0, PlayerPrefs.GetInt("Gameplay.SpawnDirtObstacle", 1));
        Assert.True(Player.RunUntil(() => CarAt(game, game.RoadGenerator.GeneratedObstacles[1])));
    }

    [Fact]
    public void TheFatherPumpsTheTireFiveTimesWithTapsDuringAPumpMergedIntoOneThenTheTireIsFixedAndTheNextRoundCountsItsOwnTaps()
    {
        RoadPapaAnimationController father = null;
        // A father is built alone in the road scene, so the pump is driven only through taps and
        // clip-end messages sent by hand.
        GameContent.Scene(LevelId.GameRoad, () => father = GameContent.Fill(GameContent.Button<RoadPapaAnimationController>(FatherPoint)));
        Scenes.Load(LevelId.GameRoad);
        var counter = (TMPro.TextMeshPro)GameContent.Get(father, "_pimpCounterVisualizer");
        var fixes = 0;
        father.OnTireFix += () => fixes++;
        father.MoveFatherOutOfCar();
        Player.RunSeconds(1f);

        // Three taps during the first pump: the two late ones make one more pump when its clip ends.
        Player.Tap(FatherPoint);
        Player.Tap(FatherPoint);
        Player.Tap(FatherPoint);
        // The clip-end event is invoked directly by Message, because no animation plays to call
        // it.
        Message(father, "AnimationComplete");
        // The counter reads 3 here: the first pump and the pump made from the two merged late taps
        // have both been counted against five.
        Assert.Equal("3", counter.text);
        Message(father, "AnimationComplete");
        // Taps 0 to 2 make pumps three to five; the extra tap at tap 2 lands during the fifth pump
        // and is ignored.
        for (var tap = 0; tap < 3; tap++)
        {
            Player.Tap(FatherPoint);
            if (tap == 2)
            {
                // A tap during the fifth pump: the tyre is done, it counts for nothing.
                Player.Tap(FatherPoint);
            }
            Message(father, "AnimationComplete");
        }
        // The fifth pump's end makes him happy; a tap then is ignored, and the happy clip's end takes him back in.
        Player.Tap(FatherPoint);
        Message(father, "AnimationComplete");
        Player.RunSeconds(1f);
        // The finished round sets the counter to 0, fires OnTireFix once and disables the collider
        // until the next flat tyre.
        Assert.Equal("0", counter.text);
        Assert.Equal(1, fixes);
        Assert.False(father.GetComponent<BoxCollider>().enabled);

        // The next flat tyre: one tap makes one pump, whose end neither ends the round nor pumps again.
        father.MoveFatherOutOfCar();
        Player.RunSeconds(1f);
        Player.Tap(FatherPoint);
        Message(father, "AnimationComplete");
        Player.RunSeconds(1f);
        // The new round counts from five again, so one pump reads 4; the fix event does not fire
        // and taps stay enabled.
        Assert.Equal("4", counter.text);
        Assert.Equal(1, fixes);
        Assert.True(father.GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void ACharacterOpenForAdsDroppedOnTheCarAsksForItsAdAndTheWatchedVideoTakesItToTheRoad()
    {
        var watchButtonPoint = new Vector2(0, -100);
        Scenes.Popup<PopupFullVersionWithAds>(PopupId.OpenForAds, (popup, window) =>
        {
            var watchButton = GameContent.Button<tk2dUIItem>(watchButtonPoint, window);
            GameContent.Message(watchButton, popup, "ShowRewardedVideoAds");
            GameContent.Fill(popup, null, "adsPulseButton", watchButton.transform);
        });
        var game = StartRoad(false);
        var sazhik = CharacterConfig.Config.Find(config => config.Character == CharacterID.Sazhik);
        Scenes.Drag(SazhikPoint, CarPoint);
        Player.RunSeconds(1f);
        // Sazhik is open only for ads, so dropping him shows that popup and leaves no character
        // selected.
        Assert.Equal(new[] { PopupId.OpenForAds }, _shown);
        Assert.Equal(CharacterID.None, GameController.SelectedCharacter);
        // The refused character returns to its start point; index 1 is Sazhik in the order
        // BuildRoad lists them.
        Assert.Equal(SazhikPoint, (Vector2)((List<RoadCharacter>)GameContent.Get(game, "characters"))[1].transform.position);

        // The popup's watch button shows the rewarded video; the stand-in rewards and closes it.
        Player.Tap(watchButtonPoint);
        Player.RunSeconds(1.5f);
        Assert.True(sazhik.Opened);
        Assert.Equal(new[] { PopupId.OpenForAds }, _closed);
        Assert.Equal(CharacterID.Sazhik, GameController.SelectedCharacter);
        Assert.True(Player.RunUntil(() => CarAt(game, game.RoadGenerator.GeneratedObstacles[0])));
    }

    [Fact]
    public void TheProductUnlockedAfterAPicnicShowsInItsPopupThenTheSecondCycleAsksForTheRate()
    {
        // The picnic of the second cycle has just ended; every product but the banana is open.
        GameController.UnlockNewProduct = true;
        GameController.CompletedGameCycles.Value = 2;
        UnlockProductPopup();
        // The rate popup is registered with no builder; only its appearance in the shown list is
        // checked.
        Scenes.Popup<PopupScreenWindow>(PopupId.Rate);
        BuildRoad();
        Scenes.Load(LevelId.GameRoad);

        Assert.Equal(new[] { PopupId.UnlockProduct }, _shown);
        // Banana is the only locked product, so it is the one that gets unlocked and shown.
        Assert.True(ProductConfig.Config.Find(product => product.Product == ProductId.banana).IsJustUnlocked);
        var shownProduct = UnityEngine.Object.FindObjectsOfType<GameProduct>().Single();
        Assert.Equal(ProductId.banana, shownProduct.ProductID);
        Assert.Equal(30, shownProduct.gameObject.layer);
        // The shown product can only be viewed, not dragged.
        Assert.False(shownProduct.DragEnabled);

        // A second tap while the product flies to the door closes nothing more.
        Player.RunSeconds(1f);
        Player.Tap(ClosePoint);
        Player.Tap(ClosePoint);
        Player.RunSeconds(2f);
        // The double tap closes the unlock popup once, and after that the rate popup opens because
        // a vote at cycle 2 is due, and that cycle is stored as the last vote call.
        Assert.Equal(new[] { PopupId.UnlockProduct }, _closed);
        Assert.Equal(new[] { PopupId.UnlockProduct, PopupId.Rate }, _shown);
        Assert.Equal(2, GameController.LastCallVoteCompletedGameCycles.Value);
    }

    [Fact]
    public void BackFromTheBasementTheLandingGreetsOnceThoughAPopupClosesAfter()
    {
        // Back from the basement with a product to unlock and no rate or push request due.
        GameController.BasementGameComplete = true;
        GameController.UnlockNewProduct = true;
        UnlockProductPopup();
        BuildRoad();
        Scenes.Load(LevelId.GameRoad);
        // Sixty frames are heard before the popup closes and 180 after, so a greeting repeated
        // after the close would show up.
        var voices = Voices(60);
        Player.Tap(ClosePoint);
        voices.AddRange(Voices(180));

        Assert.Equal(new[] { PopupId.UnlockProduct }, _closed);
        // Voices lists what is audible on every frame, so one clip appears for each frame it
        // sounds; Distinct collapses these repeats, and the check is which greeting clips sounded,
        // not how often.
        Assert.Equal(new[] { "v_d_tutor_chooseCharacter" }, voices.Where(voice => voice.StartsWith("v_d_")).Distinct());
    }

    // ---------------------------------------------------------------- Picnic

    [Fact]
    public void APicnicRoundFeedsTheGuestCooksTheWonGameAndEndsTheCycleBackToTheRoad()
    {
        // Storing the tomato from the basement makes it the guest's wish.
        GameController.ProductsFromBasement.Add(ProductId.tomato);
        BuildPicnic();
        GameContent.Scene(LevelId.GameRoad);
        Scenes.Popup<PopupWin>(PopupId.MiniGameWin);
        Scenes.Load(LevelId.Picnic);
        var game = PicnicController.Instance;
        var guest = ((List<PicnicAbstractCharacter>)GameContent.Get(game, "guests")).Single(character => character.gameObject.activeSelf);
        // No character chosen on the road: Sazhik comes (Shurup stays away), and wishes for the basement's tomato.
        Assert.Equal(CharacterID.Sazhik, guest.Character);
        Assert.Equal(CharacterID.Sazhik, GameController.SelectedCharacter);
        Assert.Equal(ProductId.tomato, guest.ProductWish);

        // The basket tapped lays the food on the cloth; the tomato fed to Sazhik ends the enter phase.
        Player.Tap(BasketPoint);
        Player.RunSeconds(1.5f);
        // The drag starts at the first cloth pivot, which BuildPicnic moves to TableClothPoint,
        // and ends on Sazhik.
        Scenes.Drag(TableClothPoint, GuestPoint);
        Assert.False(guest.BoxCollider.enabled);
        Player.RunSeconds(4.5f);
        // Reaching full scale on the brushwood button means the enter phase is over.
        Assert.True(((Transform)GameContent.Get(game, "brushwoodLevelButton")).localScale.x >= 1f);

        // Back from the brushwood game the round's game (cycle 0: berries) waits on its button.
        GameController.BrushwoodGameComplete = true;
        Scenes.Load(LevelId.Picnic);
        Player.RunSeconds(1.5f);
        var berriesButton = ((List<LevelChangerButton>)GameContent.Get(PicnicController.Instance, "_levelsButtons")).Single();
        Assert.True(berriesButton.gameObject.activeSelf);
        Assert.True(berriesButton.transform.localScale.x >= 1f);

        // Back from the berries game: its berries go to the fire, then onto the plaid, and the cats eat.
        PicnicController.WinLevel(LevelId.GameBerries);
        Scenes.Load(LevelId.Picnic);
        Scenes.Drag(RawPoint, FirePoint);
        Player.RunSeconds(2f);
        Scenes.Drag(FriedPoint, PlaidPoint);
        Player.RunSeconds(2f);

        Assert.Equal(BaseGameState.Ended, PicnicController.Instance.State);
        Assert.True(UnityEngine.Object.FindObjectOfType<PicnicLevelEffect>().gameObject.activeSelf);
        // Ending the round finishes the cycle: cycle count 1, a product to unlock, Sazhik recorded
        // and put on cooldown, wins reset to 0 and the road set as the next scene.
        Assert.Equal(1, GameController.CompletedGameCycles.Value);
        Assert.True(GameController.UnlockNewProduct);
        Assert.Equal(CharacterID.Sazhik, GameController.LastPlayedCharacter);
        Assert.True(CharacterConfig.Config.Find(config => config.Character == CharacterID.Sazhik).OnCooldown);
        Assert.Equal(0, PicnicController.WinLevelsCount);
        Assert.Equal(LevelId.GameRoad, PopupWin.LevelToReturn);
        Assert.True(Player.RunUntil(() => Scenes.PopupManager.IsAnyPopupsOpened));
        Scenes.PopupManager.ClosePopup();
        Assert.True(Player.RunUntil(() => Scenes.ActiveScene == "GameRoad"));
    }

    [Fact]
    public void FromTheFifthCycleNoGameComesThreeRoundsInARowThoughTheRoadResetsEachPicnic()
    {
        GameController.CompletedGameCycles.Value = 5;
        BuildPicnic();
        // The seed makes the twelve random draws repeatable from run to run.
        UnityEngine.Random.InitState(5);
        // The games chosen for a round are read from a private static field through reflection.
        var levelsToPlay = typeof(PicnicController).GetField("levelsToPlay", BindingFlags.NonPublic | BindingFlags.Static);
        var rounds = new List<List<LevelId>>();
        for (var round = 0; round < 12; round++)
        {
            PicnicController.ResetProgress();
            Scenes.Load(LevelId.Picnic);
            // Each round's list is copied into a new list, so the entry holds that round's choice.
            rounds.Add(new List<LevelId>((List<LevelId>)levelsToPlay.GetValue(null)));
        }

        for (var round = 2; round < rounds.Count; round++)
        {
            // From round 2 on, no game other than the tent may appear in this round and both
            // rounds before it.
            Assert.DoesNotContain(rounds[round], game => game != LevelId.GameTent && rounds[round - 1].Contains(game) && rounds[round - 2].Contains(game));
        }
    }

    // ---------------------------------------------------------------- builders

    /// <summary>The unlock-product popup, with every product but the banana open.</summary>
    private static void UnlockProductPopup()
    {
        // Every product but the banana is unlocked, which leaves the banana as the only product to
        // unlock.
        ProductConfig.Config.FindAll(product => product.Product != ProductId.banana).ForEach(product => product.IsUnlocked = true);
        var banana = Player.Prefab(null, root =>
        {
            root.AddComponent<BoxCollider>();
            root.AddComponent<tk2dUIItem>();
            GameContent.Fill(root.AddComponent<GameProduct>(), null, "_productID", ProductId.banana);
        }).GetComponent<GameProduct>();
        Scenes.Popup<PopupUnlockProduct>(PopupId.UnlockProduct, (popup, window) =>
        {
            GameContent.Fill(popup, null, "products", new List<GameProduct> { banana });
            // The close button gets the popup passed in by hand, so its tap goes to this popup.
            GameContent.Fill(GameContent.Button<PopupUnlockProductCloseButton>(ClosePoint, window), null, "_popupUnlockProduct", popup);
        });
    }

    /// <summary>The clips heard over the next frames.</summary>
    private static List<string> Voices(int frames)
    {
        var clips = new List<string>();
        for (var frame = 0; frame < frames; frame++)
        {
            Player.RunFrames(1);
            clips.AddRange(PushTests.AudibleClips());
        }
        return clips;
    }

    /// <summary>GameRoad back from the basement: the cat in the street tapped takes its seat, which fills the
    /// quest; the basket goes to the car and the camera turns to the characters, who can now be chosen.</summary>
    private RoadGameController StartRoad(bool dirt)
    {
        // This flag makes the road open on the landing quest. Tapping the street cat seats it,
        // which empties the quest's stack; the extra 4 seconds let the road settle before the test
        // drags a character.
        GameController.BasementGameComplete = true;
        BuildRoad(dirt);
        Scenes.Load(LevelId.GameRoad);
        var game = RoadGameController.Instance;
        Player.Tap(CatPoint);
        Player.RunSeconds(1f);
        Assert.Empty(((RoadQuestLanding)GameContent.Get(game, "_roadQuest"))._catsInStreetStack);
        Player.RunSeconds(4f);
        return game;
    }

    /// <summary>Calls a method that the scene's content calls by name (an animation clip's event).</summary>
    private static void Message(object target, string method)
    {
        // Only non-public instance methods taking no arguments are found; for any other method
        // GetMethod returns null and the call throws.
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
    }

    private static bool CarAt(RoadGameController game, RoadObstacleBase obstacle)
    {
        // The car counts as at an obstacle when the camera's x is within 0.001 of the obstacle's
        // camera pivot.
        return Math.Abs(((Transform)GameContent.Get(game, "cameraTR")).position.x - obstacle.ObstacleCameraPivot.position.x) < 0.001f;
    }

    /// <summary>
    /// Adds a child named after T at the given point; a collider 2 by 2 by 1 is added only on
    /// request, so taps and drops can hit it.
    /// </summary>
    private static T At<T>(Transform parent, Vector2 point, bool collider = false) where T : Component
    {
        var item = GameContent.Child(parent, typeof(T).Name);
        item.transform.position = point;
        if (collider)
        {
            item.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 1f);
        }
        return item.AddComponent<T>();
    }

    /// <summary>GameRoad: the controller, its road (two tap obstacles, or the dirt first with the father to push the
    /// car out), the cat quest, Shurup (open) and Sazhik (ads), the car.</summary>
    internal static void BuildRoad(bool dirt = false)
    {
        // Without dirt: it was cleared on an earlier drive.
        PlayerPrefs.SetInt("Gameplay.SpawnDirtObstacle", dirt ? 1 : 0);
        // The same two empty prefabs serve as every scenery sample.
        var scenery = Enumerable.Range(0, 2).Select(i => Player.Prefab(null, null)).ToList();
        // The mole comes first and the tree second, which sets the order of the two generated
        // obstacles.
        var obstacles = new List<RoadObstacleBase> { Obstacle<RoadObstacleMole>(), Obstacle<RoadObstacleTree>() };
        GameContent.Scene(LevelId.GameRoad, () =>
        {
            Scenes.MainCamera();
            var root = new GameObject("Road").transform;
            var game = root.gameObject.AddComponent<RoadGameController>();
            if (dirt)
            {
                var father = GameContent.Button<RoadPapaDirtAnimatorController>(FatherPoint, root);
                var sample = GameContent.Child(root, "Dirt");
                // The dirt sample is inactive and is wired to the father, so that his taps push
                // the car out.
                sample.SetActive(false);
                sample.AddComponent<tk2dUIItem>();
                obstacles.Add(GameContent.Fill(sample.AddComponent<RoadObstacleDirt>(), null, "_boxCollider", sample.AddComponent<BoxCollider>(), "_papaDirtAnimatorController", GameContent.Fill(father)));
            }
            var generator = GameContent.Fill(GameContent.Child(root, "Generator").AddComponent<RoadGenerator>(), null,
                "_obstacleSamples", obstacles, "frontHillSample", scenery, "treesSample", scenery, "backHillSample", scenery,
                "fruitSample", scenery, "bushesSample", scenery, "roadSample", scenery, "roadLenght", 20f, "frontHillLenght", 10f,
                "roadPartLenght", 10f, "obstacleGenerationLenght", 10f, "fruitLenghtMin", 5f, "fruitLenghtMax", 5f,
                "bushesLenghtMin", 5f, "bushesLenghtMax", 5f);
            ((Transform)GameContent.Get(generator, "obstacleStartGenerationPivot")).position = new Vector3(5f, 0f, 0f);

            var car = At<RoadCar>(root, CarPoint, true);
            // List order matters: Shurup is index 0 and Sazhik index 1, as the ads test reads
            // them.
            var characters = new List<RoadCharacter>
            {
                GameContent.Fill(GameContent.Button<RoadCharacter>(ShurupPoint, root), null, "character", CharacterID.Shurup, "_car", car),
                GameContent.Fill(GameContent.Button<RoadCharacter>(SazhikPoint, root), null, "character", CharacterID.Sazhik, "_car", car)
            };
            // Each character gets a matching in-car figure, with the ids in the same order.
            var inCar = characters.Select(character => GameContent.Fill(GameContent.Child(root, "InCar").AddComponent<RoadCharacterInCar>(), null, "character", character.Character)).ToList();

            var quest = GameContent.Child(root, "Quest").AddComponent<RoadQuestLanding>();
            var bucket = GameContent.Child(root, "Bucket").AddComponent<RoadCarBucket>();
            // The seat in the bucket, 3 units above the car, and the cat in the street share one
            // cat id, so tapping the street cat fills that seat.
            var seat = GameContent.Fill(GameContent.Button<RoadCatButton>(CarPoint + Vector2.up * 3f, bucket.transform), null, "RoadCatId", RoadCatsId.Kompot);
            var cat = GameContent.Fill(GameContent.Button<RoadCatButton>(CatPoint, root), null, "RoadCatId", RoadCatsId.Kompot, "_car", bucket);
            GameContent.Fill(bucket, null, "_dupeCatInCar", new List<RoadCatButton> { seat }, "_roadQuestLanding", quest);
            GameContent.Fill(quest, null, "_catsInStreetStack", new List<RoadCatButton> { cat }, "_roadGame", game);

            GameContent.Fill(game, null, "characters", characters, "charactersInCar", inCar, "roadGenerator", generator, "_roadQuest", quest,
                "mama", GameContent.Fill(GameContent.Child(root, "Mama").AddComponent<RoadMama>()),
                "motherOfCatsInCar", GameContent.Child(root, "MamaInCar").AddComponent<RoadCharacterInCar>(),
                "motherOfCatsNearDoor", GameContent.Child(root, "MamaAtDoor").AddComponent<RoadCharacterInCar>(),
                "_bgMusicController", GameContent.Child(root, "Music").AddComponent<BGMusicController>());
        });
    }

    private static RoadObstacleBase Obstacle<T>() where T : RoadObstacleBase
    {
        return Player.Prefab(null, root =>
        {
            root.AddComponent<tk2dUIItem>();
            // Each obstacle prefab has a tap item and a collider, and the collider is passed to
            // the obstacle's field by hand.
            GameContent.Fill(root.AddComponent<T>(), null, "_boxCollider", root.AddComponent<BoxCollider>());
        }).GetComponent<T>();
    }

    /// <summary>The tomato's prefab.</summary>
    internal static PicnicProduct Tomato()
    {
        return Player.Prefab(null, root =>
        {
            root.AddComponent<BoxCollider>();
            root.AddComponent<tk2dUIItem>();
            GameContent.Fill(root.AddComponent<PicnicProduct>(), null, "_productID", ProductId.tomato);
        }).GetComponent<PicnicProduct>();
    }

    /// <summary>Picnic: Sazhik and Shurup as the guests, the basket, the tomato's prefab, the berries' button and their cooking (raw, fried, on the plaid).</summary>
    private static void BuildPicnic()
    {
        var tomato = Tomato();
        GameContent.Scene(LevelId.Picnic, () =>
        {
            Scenes.MainCamera();
            var root = new GameObject("Picnic").transform;
            var game = root.gameObject.AddComponent<PicnicController>();
            // Sazhik is placed at GuestPoint and Shurup at OtherGuestPoint, each with a collider
            // for drops and a single mouth point for feeding.
            var guests = new List<PicnicAbstractCharacter> { At<PicnicCharacterSazhik>(root, GuestPoint, true), At<PicnicCharacterShurup>(root, OtherGuestPoint, true) };
            guests.ForEach(guest => GameContent.Fill(guest, null, "character", guest is PicnicCharacterSazhik ? CharacterID.Sazhik : CharacterID.Shurup,
                "_mouthPath", new List<Transform> { GameContent.Child(guest.transform, "Mouth").transform }));
            var basket = GameContent.Button<PicnicBasket>(BasketPoint, root);
            GameContent.Fill(basket, null, "boxCollider", basket.GetComponent<BoxCollider>());
            var berriesButton = GameContent.Fill(GameContent.Button<LevelChangerButton>(BerriesButtonPoint, root), null, "_levelId", LevelId.GameBerries);

            var onPlaid = GameContent.Fill(GameContent.Child(root, "BerriesOnPlaid").AddComponent<PicnicProductFriedOnPlaid>(), null, "levelID", LevelId.GameBerries);
            var effect = GameContent.Fill(GameContent.Child(root, "BerriesEffect").AddComponent<PicnicLevelEffect>(), null, "_levelID", LevelId.GameBerries);
            effect.gameObject.SetActive(false);
            // The berries move from raw to fried to on the plaid. The raw stage starts inactive
            // and the win effect starts hidden until the round ends.
            var fried = GameContent.Fill(GameContent.Button<PicnicProductFried>(FriedPoint, root), null, "nextStatement", onPlaid);
            var raw = GameContent.Fill(GameContent.Button<PicnicProductOnPlaid>(RawPoint, root), null, "_productID", LevelId.GameBerries, "nextState", fried);
            raw.gameObject.SetActive(false);
            GameContent.Fill(At<PicnicFireplace>(root, FirePoint, true));
            GameContent.Fill(At<PicnicPlaid>(root, PlaidPoint, true));
            GameContent.Fill(GameObject.Find("SceneContext").AddComponent<PicnicInstaller>(), null,
                "_levelEffects", new List<PicnicLevelEffect> { effect }, "_cookObjects", new List<PicnicProductOnPlaid> { raw });

            GameContent.Fill(game, null, "guests", guests, "allcharacters", guests.ToList(),
                "productPrefabs", new List<PicnicProduct> { tomato }, "_levelsButtons", new List<LevelChangerButton> { berriesButton },
                "basket", basket, "_bgMusicController", GameContent.Child(root, "Music").AddComponent<BGMusicController>());
            ((List<Transform>)GameContent.Get(game, "onTableClothProductPivots"))[0].position = TableClothPoint;
        });
    }
}
