// The mini-games played on the engine stand-in: each scene built as the engine content would hold it
// (the controller, the items and targets that its serialized fields name, blank art), played through
// the host side as a child would, and checked by what the game itself records.
using System;
using System.Collections.Generic;
using System.Linq;
using Games;
using Games.Apple;
using Games.Basement;
using Games.Batterfly;
using Games.Berries;
using Games.Brushwood;
using Games.Caterpillar;
using Games.Fishing;
using Games.Mushroom;
using Games.Picnic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds one mini-game scene through Play, drives it only with Player taps, Scenes drags
/// and simulated time, then checks the result through AssertWon and the game's own fields read by
/// GameContent.Get. xUnit creates a new instance for every test, so the constructor and Dispose
/// bracket each test and _shown starts empty each time.
/// </summary>
public class GamesTests : IDisposable
{
    /// <summary>
    /// Popup ids in the order PopupManager raised OnPopupShow, filled by the subscription in Play;
    /// AssertWon expects MiniGameWin to be the only entry.
    /// </summary>
    private readonly List<PopupId> _shown = new List<PopupId>();

    public GamesTests()
    {
        // The host must start before the win popup is registered, and the popup must be registered
        // before any game can reach its win.
        Scenes.Start();
        Scenes.Popup<PopupWin>(PopupId.MiniGameWin);
        Player.ScreenSize = new Vector2Int(24, 16);
        // Progress and LevelToReturn are reset so the WinLevelsCount and LevelToReturn asserts
        // begin from known values in every test; the Apple, Batterfly and Caterpillar tests
        // overwrite LevelToReturn afterwards.
        PicnicController.ResetProgress();
        PopupWin.LevelToReturn = LevelId.Undefined;
    }

    public void Dispose()
    {
        // Scenes.Stop returns what it gathered during the test, and the list must be empty, so
        // anything it holds fails a test whose own asserts all passed.
        Assert.Empty(Scenes.Stop());
    }

    // ---- the scene content ----

    /// <summary>Registers the level's scene (main camera, background music, action sounds, then the
    /// game's content) and loads it.</summary>
    private void Play(LevelId level, Action<Transform> build)
    {
        // The builder is stored and runs only when Scenes.Load below loads the level, so callers
        // capture the objects they need in locals assigned inside build.
        GameContent.Scene(level, () =>
        {
            Scenes.MainCamera();
            // ActionSoundController sits on the scene root, outside the Game object, with one
            // right sound and one wrong sound.
            Add<ActionSoundController>(null, 0, 0, "_rightSounds", new List<string> { "v_d_berries_rightTap2" }, "_wrongSounds", new List<string> { "v_d_tutor_berries" });
            build(new GameObject("Game").transform);
        });
        // Subscribing before Load also records popups shown while the scene is loading.
        Scenes.PopupManager.OnPopupShow += _shown.Add;
        Scenes.Load(level);
    }

    /// <summary>The game's controller on the scene root with its background music.</summary>
    private static T Controller<T>(Transform root, params object[] fields) where T : Component
    {
        // The name and value pairs are passed on with one more pair appended; for example
        // ("basket", basket) becomes ("basket", basket, "_bgMusicController", music), where the
        // music controller is a second child of root.
        return Add<T>(root, 0, 0, fields.Concat(new object[] { "_bgMusicController", Add<BGMusicController>(root) }).ToArray());
    }

    /// <summary>A child at a local position with the component and the given field values (name, value
    /// pairs). A tappable item also gets its collider and tk2dUIItem, a drop target its collider; the
    /// fields that the pairs leave unset get GameContent.Fill's blank placeholders.</summary>
    private static T Add<T>(Transform parent, float x = 0f, float y = 0f, params object[] fields) where T : Component
    {
        // Every call creates a new child named after T, so two calls never share a GameObject.
        var gameObject = GameContent.Child(parent, typeof(T).Name);
        gameObject.transform.localPosition = new Vector3(x, y, 0f);
        // Buttons, drag-and-click items and drag-and-drop targets get a BoxCollider; other types
        // such as Transform or BoxCollider itself get nothing extra.
        if (Is(typeof(T), typeof(AbstractButton), typeof(AbstractDragAndClickItem<,>), typeof(AbstractDragAndDropTarget<>)))
        {
            gameObject.AddComponent<BoxCollider>();
            // A drop target only receives drops, so it gets the collider without the tk2dUIItem
            // that tappable items need.
            if (!Is(typeof(T), typeof(AbstractDragAndDropTarget<>)))
            {
                gameObject.AddComponent<tk2dUIItem>();
            }
        }
        // GetComponent comes first because a Transform always exists on the child, and a component
        // may already be present; AddComponent then runs only when T is missing, so nothing is
        // added twice.
        return GameContent.Fill(gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>(), null, fields);
    }

    /// <summary>
    /// Walks T's class chain up to object, whose base is null, and compares each generic class by
    /// its open definition. This lets a closed base such as AbstractDragAndDropTarget&lt;X&gt;
    /// match typeof(AbstractDragAndDropTarget&lt;&gt;). Interfaces are never checked.
    /// </summary>
    private static bool Is(Type type, params Type[] bases)
    {
        for (; type != null; type = type.BaseType)
        {
            if (bases.Contains(type.IsGenericType ? type.GetGenericTypeDefinition() : type))
            {
                return true;
            }
        }
        return false;
    }

    private static List<Transform> Points(Transform parent, params float[] xy)
    {
        // Values are read as x, y pairs: (-1, 0, 0, 0, 1, 0) gives three children at x = -1, 0 and
        // 1. A trailing odd value is dropped by the integer division, and new float[20] gives ten
        // children at the parent's origin.
        return Enumerable.Range(0, xy.Length / 2).Select(i => Add<Transform>(parent, xy[2 * i], xy[2 * i + 1])).ToList();
    }

    // ---- what the game records ----

    /// <summary>The win as BaseGameController states it: level changes locked, 2 s later the win popup
    /// and the lock lifted half a second after; the GAME events of the game's start and end (in them
    /// {0} is the whole minutes, rounded up, from the start on the session clock).</summary>
    private void AssertWon(Component game, LevelId levelToReturn, params string[] gameEvents)
    {
        // Minutes are taken before the 2.6 s run below, rounded up: 30 s since _startGameTime
        // gives 0.5 and then 1, and 0 s gives 0.
        var minutes = Mathf.Ceil((Scenes.Container.Resolve<AppTimeCounterService>().CurrentSessionTimer - (float)GameContent.Get(game, "_startGameTime")) / 60f);
        Assert.Equal(BaseGameState.Ended, GameContent.Get(game, "State"));
        // Right after the win the lock is on and the popup is not yet shown, so the 2 s delay is
        // what gets checked.
        Assert.Equal(1, PlayerPrefs.GetInt("isNOTchangeLevel"));
        Assert.DoesNotContain(PopupId.MiniGameWin, _shown);
        // 2.6 s covers the 2 s delay plus the half second before the lock is lifted, with a
        // margin.
        Player.RunSeconds(2.6f);
        Assert.Equal(new[] { PopupId.MiniGameWin }, _shown);
        Assert.Equal(levelToReturn, PopupWin.LevelToReturn);
        Assert.Equal(0, PlayerPrefs.GetInt("isNOTchangeLevel"));
        // Only GAME events count, and each must carry exactly one parameter, or Single throws. A
        // parameter with an empty string value is written as its key alone, otherwise as
        // key=value. The events must match in number and order after {0} is filled with the
        // minutes.
        Assert.Equal(gameEvents.Select(e => string.Format(e, minutes)), AppMetrica.ReportedEvents.Where(e => e.Message == "GAME")
            .Select(e => e.Parameters.Single()).Select(p => p.Value as string == string.Empty ? p.Key : $"{p.Key}={p.Value}"));
    }

    // ---- the games ----

    [Fact]
    public void Berries_TheRequestedColourDraggedIntoTheBasketWinsAndCountsTheCycle()
    {
        // Assigned inside the builder, which runs during Play's Scenes.Load.
        BerryBasket basket = null;
        Play(LevelId.GameBerries, root =>
        {
            basket = Add<BerryBasket>(root, 0, -5);
            basket.gameObject.layer = 8;
            // A 4 by 2 collider, so a drop on the basket's position lands inside it.
            basket.GetComponent<BoxCollider>().size = new Vector3(4f, 2f, 1f);
            // Three pivots, one for each red berry the basket can hold side by side.
            GameContent.Set(basket, "pivots", Points(basket.transform, -1, 0, 0, 0, 1, 0));
            // Each bush prefab holds red, blue and red berries at x = -1, 0 and 1, and every berry
            // names the basket as its target.
            var bush = Player.Prefab(null, sample => GameContent.Set(sample.AddComponent<BerriesBush>(), "berries",
                new[] { BerriesID.Red, BerriesID.Blue, BerriesID.Red }.Select((id, i) => Add<BerryController>(sample.transform, i - 1, 0, "_berry", id, "_basket", basket)).ToList()));
            Add<BerriesCharacter>(root, 6, -5);
            // Two bush pivots make two bushes, so the scene holds 2 × 3 = 6 berries, 4 of them
            // red.
            Controller<BerriesGameController>(root, "basket", basket, "_bushes", new List<BerriesBush> { bush.GetComponent<BerriesBush>() }, "bushesPivots", Points(root, -6, 4, 6, 4));
        });
        // FindObjectsOfType also returns berries on inactive objects, so only those active in the
        // hierarchy are counted.
        var berries = UnityEngine.Object.FindObjectsOfType<BerryController>().Where(berry => berry.gameObject.activeInHierarchy).ToList();
        Assert.Equal(BerriesID.Red, GameController.BerryToCollect);
        Assert.Equal(6, berries.Count);

        // A blue berry is refused and flies back to its bush.
        var blue = berries.First(berry => berry.BerryID == BerriesID.Blue);
        var bluePosition = blue.transform.position;
        // After the drop the blue berry must be back within 0.01 of where the drag began, one
        // second later.
        Scenes.Drag(bluePosition, basket.transform.position);
        Player.RunSeconds(1f);
        Assert.True(Vector3.Distance(bluePosition, blue.transform.position) < 0.01f);

        foreach (var red in berries.Where(berry => berry.BerryID == BerriesID.Red))
        {
            Scenes.Drag(red.transform.position, basket.transform.position);
            Player.RunSeconds(1f);
            // A collected berry hangs under one of the basket's pivots, so its grandparent is the
            // basket.
            Assert.Same(basket.transform, red.transform.parent.parent);
        }

        // The four red berries end the game; Berries returns to the picnic.
        AssertWon(BaseGameController<BerriesGameController>.Instance, LevelId.Picnic, "start_L_5", "Time_to_finish_mini_game_sbor_yagod={0}", "Time_to_finish_L_6={0}");
        // After the win even a berry that was never collected can no longer be dragged.
        Assert.False(blue.DragEnabled);
        // The finished cycle is counted once, and the colour to collect moves on to blue for the
        // next round.
        Assert.Equal(1, GameController.CompletedBerriesGameCycles.Value);
        Assert.Equal(BerriesID.Blue, GameController.BerryToCollect);
        Assert.Equal(1, PicnicController.WinLevelsCount);
    }

    [Fact]
    public void Mushroom_EatableMushroomsFromTheOpeningBushesFillTheBasketToTheWin()
    {
        MushroomBasket basket = null;
        Play(LevelId.GameMushroom, root =>
        {
            // The basket gets the character as a field, and both objects are children of root.
            basket = Add<MushroomBasket>(root, 0, -5, "character", Add<MushroomCharacter>(root, 6, -5));
            basket.gameObject.layer = 8;
            basket.GetComponent<BoxCollider>().size = new Vector3(4f, 2f, 1f);
            GameContent.Set(basket, "mushroomPivots", Points(basket.transform, -1, 0, 1, 0));
            // One prefab per kind, eatable and poison, for the controller to copy from.
            var samples = new[] { MushroomID.Eatable, MushroomID.Poison }.Select(id => Player.Prefab(null, sample => Add<MushroomController>(sample.transform, 0, 0, "_mushroom", id)).GetComponentInChildren<MushroomController>()).ToList();
            var bush = Player.Prefab(null, sample => Add<MushroomBush>(sample.transform)).GetComponentInChildren<MushroomBush>();
            // The controller needs 3 eatable mushrooms to win, from one bush prefab placed at two
            // pivots.
            Controller<MushroomGameController>(root, "mushroomCollectedToWin", 3, "basket", basket, "mushroomSamples", samples, "bushSamples", new List<MushroomBush> { bush }, "bushPivots", Points(root, -6, 3, 6, 3));
        });
        var game = BaseGameController<MushroomGameController>.Instance;
        var counter = (TMPro.TextMeshPro)GameContent.Get(game, "counterVisualizer");
        // The counter shows how many are still needed and counts down from 3.
        Assert.Equal("3", counter.text);

        // The child drags every mushroom that a bush offers to the basket: only the eatable ones stay.
        while (game.State == BaseGameState.Started)
        {
            MushroomController offered = null;
            // Waits until some mushroom can be dragged, or until the game has left Started, which
            // ends the loop without a drag.
            Assert.True(Player.RunUntil(() => (offered = UnityEngine.Object.FindObjectsOfType<MushroomController>().FirstOrDefault(m => m.DragEnabled)) != null || game.State != BaseGameState.Started, 600));
            if (offered != null)
            {
                Scenes.Drag(offered.transform.position, basket.transform.position);
                // Each drop plays its right or wrong sound once.
                Assert.Single(Scenes.Container.Resolve<SoundManager>().GetComponents<AudioSource>(), source => source.isPlaying
                    && source.clip.name == (offered.MushroomID == MushroomID.Eatable ? "gameCommon_rightAction" : "gameCommon_wrongAction"));
                // Waits until the dropped mushroom is no longer draggable, so the next pass never
                // picks the same one again.
                Assert.True(Player.RunUntil(() => !offered.DragEnabled, 600));
            }
        }

        AssertWon(game, LevelId.Picnic, "start_L_5", "Time_to_finish_mini_game_sbor_gribov={0}", "Time_to_finish_L_6={0}");
        // Poison mushrooms are refused, so the basket holds only the three eatable ones.
        Assert.Equal(new[] { MushroomID.Eatable, MushroomID.Eatable, MushroomID.Eatable }, basket.GetComponentsInChildren<MushroomController>().Select(m => m.MushroomID));
        Assert.Equal("0", counter.text);
    }

    [Fact]
    public void Fishing_FishHookedByTapsOnTheWaterLandInTheBasketToTheWin()
    {
        Play(LevelId.GameFish, root =>
        {
            var character = Add<FishingCharacterController>(root, -8, 5);
            var hookTip = Add<Transform>(root, 0, 4);
            // The hook hangs under hookTip with the rope above it, and names the character that
            // holds it.
            var hook = Add<FishingHookController>(hookTip, 0, 0, "fishingCharacter", character, "rope", Add<Transform>(root, 0, 6));
            ((BoxCollider)GameContent.Get(hook, "hookCollider")).isTrigger = true;
            // The basket and the character point at each other through fields set on both.
            var basket = Add<FishingBasket>(root, -10, 5, "_char", character);
            GameContent.Set(basket, "pivots", Points(basket.transform, 0, 0, 1, 0));
            GameContent.Set(character, "hook", hook);
            GameContent.Set(character, "hookTR", hookTip);
            GameContent.Set(character, "basket", basket);
            // The water collider is 24 wide and 5 high around y = -3.5, covering y = -6 to -1;
            // taps inside it reach the water.
            Add<FishingWaterController>(root, 0, -3.5f).GetComponent<BoxCollider>().size = new Vector3(24f, 5f, 1f);
            // Two prefabs of each swimmer kind, each built on its own sample.
            List<T> Swimmers<T>() where T : BaseObjectInWater => Enumerable.Range(0, 2).Select(i => Player.Prefab(null, sample => Add<T>(sample.transform)).GetComponentInChildren<T>()).ToList();
            // Two fish win. Fish spawn in the box from (-10, -5) to (10, -2), inside the water,
            // and a fixed speed of 1 makes the lead in the tap below hold the same for every fish.
            Controller<FishingController>(root, "countFishToCatch", 2, "character", character, "hook", hook, "fishes", Swimmers<FishController>(), "sticks", Swimmers<StickController>(),
                "fishLeftBottonSpawnPoint", Add<Transform>(root, -10, -5), "fishRightTopSpawnPoint", Add<Transform>(root, 10, -2), "fishSpeedMin", 1f, "fishSpeedMax", 1f);
        });
        var game = BaseGameController<FishingController>.Instance;

        // The child taps the water a little ahead of a fish that swims by (1 unit a second).
        for (var tries = 0; tries < 20 && game.State == BaseGameState.Started; tries++)
        {
            FishController fish = null;
            // Only a fish whose collider is on and that is within 6 of the centre is chosen.
            Assert.True(Player.RunUntil(() => (fish = UnityEngine.Object.FindObjectsOfType<FishController>().FirstOrDefault(f => f.Collider.enabled && Mathf.Abs(f.transform.position.x) < 6f)) != null, 1200));
            // The tap lands 0.7 in front of the fish; a positive x scale is taken here to mean it
            // swims toward -x.
            Player.Tap(fish.transform.position + new Vector3(fish.transform.localScale.x > 0 ? -0.7f : 0.7f, 0f));
            // The result is ignored on purpose: a miss only moves on to the next of at most 20
            // tries.
            Player.RunUntil(() => game.State != BaseGameState.Started, 240);
        }

        AssertWon(game, LevelId.Picnic, "start_L_5", "Time_to_finish_mini_game_rybalka={0}", "Time_to_finish_L_6={0}");
        // Both caught fish end up under the basket that the character's field names.
        Assert.Equal(2, ((FishingBasket)GameContent.Get(GameContent.Get(game, "character"), "basket")).GetComponentsInChildren<FishController>().Length);
    }

    [Fact]
    public void Apple_TheCharacterTurnedToTheTreeOfEachFruitCatchesFifteenToTheWin()
    {
        // Apple, Batterfly and Caterpillar leave the level to return as the Brushwood game set it.
        PopupWin.LevelToReturn = LevelId.Picnic;
        AppleCharacter character = null;
        Play(LevelId.GameApple, root =>
        {
            // Two trees 2.2 left and right of the character, whose basket (a trigger 3.5 above its
            // pivot) turns to the left tree at scale +1 and to the right one at -1.
            var trees = new[] { AppleThreePosition.left, AppleThreePosition.right }.Select(side => Add<AppleThree>(root, side == AppleThreePosition.left ? -2.2f : 2.2f, 0, "threePosition", side)).ToList();
            trees.ForEach(tree => GameContent.Set(tree, "fruitWps", Points(tree.transform, 0, 3)));
            character = Add<AppleCharacter>(root, 0, 0);
            // Fifteen waypoints on the character, one for each fruit that has to be caught.
            GameContent.Set(character, "fruitWps", Enumerable.Range(0, 15).Select(i => Add<Transform>(character.transform, 0, 1)).ToList());
            // The basket is a trigger on the character, 2.2 to the left under the left tree, and
            // its centre is raised 3.5.
            var basket = Add<BoxCollider>(character.transform, -2.2f, -6);
            basket.isTrigger = true;
            basket.center = new Vector3(0f, 3.5f, 0f);
            // A fruit prefab tagged with its tree's side; cones come from the left tree and acorns
            // from the right one.
            GameObject Fruit(AppleThreePosition side) => Player.Prefab(null, sample => Add<AppleThreeFruit>(sample.transform, 0, 0, "threePosition", side)).GetComponentInChildren<AppleThreeFruit>().gameObject;
            var spawner = Add<AppleSpawner>(root, 0, 0, "threes", trees, "conePrefab", Fruit(AppleThreePosition.left), "acornPrefab", Fruit(AppleThreePosition.right));
            Controller<AppleGameController>(root, "character", character, "spawner", spawner);
        });
        var game = BaseGameController<AppleGameController>.Instance;

        // The child taps the tree where the next fruit grows, and the fruit falls into the basket.
        for (var fruits = 0; fruits < 20 && game.State == BaseGameState.Started; fruits++)
        {
            Collider fruit = null;
            // Among the fruits whose collider is on and that still hang under a tree, the lowest
            // one is chosen.
            Assert.True(Player.RunUntil(() => (fruit = UnityEngine.Object.FindObjectsOfType<AppleThreeFruit>().Select(f => (Collider)GameContent.Get(f, "collider"))
                .Where(c => c.enabled && c.GetComponentInParent<AppleThree>() != null).OrderBy(c => c.transform.position.y).FirstOrDefault()) != null, 600));
            // The tap goes to the fruit's tree, not to the fruit, so the character turns toward
            // that tree.
            Player.Tap(fruit.GetComponentInParent<AppleThree>().transform.position);
            // The fruit's collider turns off once it has fallen, and a short pause follows before
            // the next tap.
            Assert.True(Player.RunUntil(() => !fruit.enabled, 600));
            Player.RunSeconds(0.4f);
        }

        AssertWon(game, LevelId.Picnic, "start_L_5", "Time_to_finish_mini_game_lovlya_v_korzinu={0}", "Time_to_finish_L_6={0}");
        // All fifteen caught fruits sit under the character.
        Assert.Equal(15, character.GetComponentsInChildren<AppleThreeFruit>().Length);
        Assert.Equal("0", ((TMPro.TextMeshPro)GameContent.Get(game, "counterVisualizer")).text);
    }

    [Fact]
    public void Batterfly_TenButterfliesTappedInFlightGoToTheJarToTheWin()
    {
        PopupWin.LevelToReturn = LevelId.Picnic;
        BatterflyBank bank = null;
        Play(LevelId.GameBatterfly, root =>
        {
            bank = Add<BatterflyBank>(root, 8, -5);
            // Ten points each at the jar's origin, one for every butterfly that has to be caught.
            GameContent.Set(bank, "batterflyWps", Points(bank.transform, new float[20]));
            GameContent.Set(bank, "smallBankWps", Points(bank.transform, new float[20]));
            // Only three butterflies exist, so the controller must send caught ones out again to
            // reach ten catches.
            var butterflies = Enumerable.Range(0, 3).Select(i => Add<BatterflyBatterfly>(root)).ToList();
            Controller<BatterflyGameController>(root, "character", Add<BatterflyChar>(root, -8, -5), "catcher", Add<BatterflyCatcher>(root, 0, 0, "bank", bank), "butterflies", butterflies);
        });
        var game = BaseGameController<BatterflyGameController>.Instance;

        // The child taps a butterfly that flies in view, then waits for the net and the jar.
        for (var tries = 0; tries < 30 && game.State == BaseGameState.Started; tries++)
        {
            BatterflyBatterfly butterfly = null;
            // A butterfly counts only while IsShown is true and it lies within 8 horizontally and
            // 5 vertically of the centre.
            Assert.True(Player.RunUntil(() => (butterfly = UnityEngine.Object.FindObjectsOfType<BatterflyBatterfly>().FirstOrDefault(b => b.IsShown && Mathf.Abs(b.transform.position.x) < 8f && Mathf.Abs(b.transform.position.y) < 5f)) != null, 1200));
            Player.Tap(butterfly.transform.position);
            // Input is off straight after the tap and comes back once the net and the jar have
            // finished.
            Assert.False(game.IsInputEnabled);
            Assert.True(Player.RunUntil(() => game.IsInputEnabled, 900));
        }

        AssertWon(game, LevelId.Picnic, "start_L_5", "Time_to_finish_mini_game_lovlya_babochek={0}", "Time_to_finish_L_6={0}");
        // Each catch leaves its butterfly twice in the jar: flying inside and small.
        Assert.Equal(20, bank.GetComponentsInChildren<BatterflyBatterfly>(true).Length);
    }

    [Fact]
    public void Batterfly_AButterflyInFlightIsNotSentOffAgainUntilItsFlightEnds()
    {
        // A seeded minute in which the last butterfly sent off ends its flight while the one before still flies.
        UnityEngine.Random.InitState(16);
        List<BatterflyBatterfly> butterflies = null;
        Play(LevelId.GameBatterfly, root =>
        {
            butterflies = Enumerable.Range(0, 3).Select(i => Add<BatterflyBatterfly>(root)).ToList();
            // Only the butterflies are set, and every other field keeps Fill's blank placeholder.
            Controller<BatterflyGameController>(root, "butterflies", butterflies);
        });

        // Left alone, a butterfly shown in one frame is in the next a step further on its way, never back at the edge.
        var was = butterflies.ToDictionary(b => b, b => (Vector3?)null);
        // RunUntil must run out its budget without the check ever being true, so no shown
        // butterfly moves more than 1 between two frames. When a butterfly hides, its entry is
        // reset to null, so coming back at the edge is not counted as a jump.
        Assert.False(Player.RunUntil(() => butterflies.Any(b =>
        {
            var jumped = b.IsShown && was[b] is Vector3 p && Vector3.Distance(b.transform.position, p) > 1f;
            was[b] = b.IsShown ? b.transform.position : (Vector3?)null;
            return jumped;
        }), 3600));
    }

    [Fact]
    public void Caterpillar_TenTapsOnCocoonsAndCaterpillarsReleaseButterfliesToTheWin()
    {
        PopupWin.LevelToReturn = LevelId.Picnic;
        Play(LevelId.GameCaterpillar, root =>
        {
            // Two flowers at x = -3 and 3.
            var flowers = Enumerable.Range(0, 2).Select(i => Add<CaterpillarFlower>(root, 6 * i - 3, 2)).ToList();
            // The caterpillar crawls along points at y = -4 and -5 and carries two objects at
            // root's origin.
            var caterpillar = Add<CaterpillarCaterpillar>(root, 0, 0, "wps", Points(root, 0, -4, 0, -5), "objs", Points(root, 0, 0, 0, 0).Select(t => t.gameObject).ToList());
            Controller<CaterpillarGameController>(root, "character", Add<BatterflyChar>(root, -8, -5), "flowers", flowers, "caterpillar", caterpillar, "cocoon", Add<CaterpillarCocoon>(root),
                "butterflies", Enumerable.Range(0, 4).Select(i => Add<CaterpillarBatterfly>(root)).ToList());
        });
        var game = BaseGameController<CaterpillarGameController>.Instance;
        var counter = (TMPro.TextMeshPro)GameContent.Get(game, "counterVisualizer");

        // The child taps the cocoon on a flower or the caterpillar crawling by, whichever is there.
        for (var taps = 0; taps < 10; taps++)
        {
            // The counter shows how many taps remain, from 10 down to 1 before each tap.
            Assert.Equal((10 - taps).ToString(), counter.text);
            CaterpillarClickableObject shown = null;
            // Whichever clickable thing is present with its collider on and within 9 of the centre
            // is tapped.
            Assert.True(Player.RunUntil(() => (shown = UnityEngine.Object.FindObjectsOfType<CaterpillarClickableObject>().FirstOrDefault(c => c.GetComponent<Collider>().enabled && Mathf.Abs(c.transform.position.x) < 9f)) != null, 1200));
            Player.Tap(shown.transform.position);
            // The collider turns off on the tap itself, so one thing can never be counted twice.
            Assert.False(shown.GetComponent<Collider>().enabled);
        }

        AssertWon(game, LevelId.Picnic, "start_L_5", "Time_to_finish_mini_game_gusenici={0}", "Time_to_finish_L_6={0}");
        Assert.Equal("0", counter.text);
    }

    [Fact]
    public void Basement_TheRequestedProductsDraggedToTheBucketInTurnWinBackToTheRoad()
    {
        // The starter products as the first start leaves them in prefs; milk is still locked. Three of
        // them are asked for, one at a time.
        var starters = new[] { ProductId.tomato, ProductId.cucumber, ProductId.raisin, ProductId.orange, ProductId.appleGreen, ProductId.appleRed, ProductId.cabbage };
        // ProductConfig.Config is changed in place: the starters are unlocked and every product
        // loses its just-unlocked mark.
        ProductConfig.Config.FindAll(config => starters.Contains(config.Product)).ForEach(config => config.IsUnlocked = true);
        ProductConfig.Config.ForEach(config => config.IsJustUnlocked = false);
        BasementBucket bucket = null;
        List<GameProduct> products = null;
        Play(LevelId.GameBasement, root =>
        {
            bucket = Add<BasementBucket>(root, 0, -5);
            bucket.gameObject.layer = 8;
            // One wish prefab for each starter product.
            var wishes = starters.Select(id => Player.Prefab(null, sample => Add<GameProduct>(sample.transform, 0, 0, "_productID", id)).GetComponentInChildren<GameProduct>()).ToList();
            // Eight products at x = 2.5i - 9, from -9 to 8.5, with milk last; each names the
            // bucket as its target.
            products = starters.Append(ProductId.milk).Select((id, i) => Add<GameProduct>(root, 2.5f * i - 9, 2, "_productID", id, "_basket", bucket)).ToList();
            Controller<BasementController>(root, "winProductCount", 3, "productWishPrefabs", wishes, "productsInScene", products, "basketProductPivots", Points(bucket.transform, -1, 0, 0, 0, 1, 0),
                "_char", Add<BasementCharacter>(root, 8, -3));
        });
        var game = BaseGameController<BasementController>.Instance;
        // Milk is locked, so its product object is switched off.
        Assert.False(products.Last().gameObject.activeSelf);
        Assert.True(Player.RunUntil(() => game.RequestedProduct != ProductId.none, 300));
        // A product other than the one in the wish bubble goes back to its place.
        var other = products.First(product => product.gameObject.activeSelf && product.ProductID != game.RequestedProduct);
        Scenes.Drag(other.transform.position, bucket.transform.position);
        Player.RunSeconds(0.5f);
        // The wrong product must be back within 0.01 of its OriginPos, half a second after the
        // drop.
        Assert.True(Vector3.Distance(other.OriginPos, other.transform.localPosition) < 0.01f);

        var requests = new List<ProductId>();
        for (var placed = 0; placed < 3; placed++)
        {
            Assert.True(Player.RunUntil(() => game.RequestedProduct != ProductId.none, 300));
            requests.Add(game.RequestedProduct);
            Scenes.Drag(products.Find(product => product.ProductID == game.RequestedProduct).transform.position, bucket.transform.position);
            // The request is cleared the moment the right product is dropped, and the next one
            // comes later.
            Assert.Equal(ProductId.none, game.RequestedProduct);
        }

        Assert.True(Player.RunUntil(() => game.State == BaseGameState.Ended, 120));
        // Basement returns to the road, and its only end event is at the first level.
        AssertWon(game, LevelId.GameRoad, "start_L_1", "Time_to_finish_L_1={0}");
        // The requests are recorded in the order they were asked.
        Assert.Equal(requests, GameController.ProductsFromBasement);
        // Intersect removes duplicates, so 3 means three different starter products and never
        // milk.
        Assert.Equal(3, requests.Intersect(starters).Count());
        Assert.True(GameController.BasementGameComplete);
    }

    [Fact]
    public void Brushwood_EveryStickDraggedToTheChosenCharactersHandWinsBackToThePicnic()
    {
        // The character chosen on the road.
        GameController.SelectedCharacter = CharacterID.Shurup;
        BrushwoodCharacterHand hand = null;
        Play(LevelId.GameBrushwood, root =>
        {
            // The chosen character, with its hand as a child that has a 3 by 3 drop collider.
            var shurup = Add<PicnicCharacterShurup>(root, 6, -3, "character", CharacterID.Shurup);
            hand = Add<BrushwoodCharacterHand>(shurup.transform);
            hand.GetComponent<BoxCollider>().size = new Vector3(3f, 3f, 1f);
            // The stick prefab accepts drops only on this hand.
            var stick = Player.Prefab(null, sample => Add<BrushwoodController>(sample.transform, 0, 0, "_hands", new List<BrushwoodCharacterHand> { hand })).GetComponentInChildren<BrushwoodController>();
            // Another guest, not chosen: switched off.
            Controller<BrushwoodGameController>(root, "characters", new List<PicnicAbstractCharacter> { shurup, Add<PicnicCharacterShurup>(root, 0, 0, "character", CharacterID.Gonya) },
                "brushwoodSamples", new List<BrushwoodController> { stick }, "brushwoodPivots", Points(root, -9, 3, -6, 3, -3, 3, 0, 3), "brushwoodCountMin", 3, "brushwoodCountMax", 4);
        });
        var game = BaseGameController<BrushwoodGameController>.Instance;
        var sticks = UnityEngine.Object.FindObjectsOfType<BrushwoodController>();
        Assert.Equal(3, sticks.Length);
        // FindObjectsOfType skips inactive objects, so the guest that was not chosen is not found.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PicnicAbstractCharacter>());

        foreach (var stick in sticks)
        {
            Scenes.Drag(stick.transform.position, hand.transform.position);
            // A stick that has been dropped in the hand can no longer be dragged.
            Assert.False(stick.DragEnabled);
        }

        Assert.True(Player.RunUntil(() => game.State == BaseGameState.Ended, 120));
        AssertWon(game, LevelId.Picnic, "start_L_5", "Time_to_finish_L_5={0}");
        // The three sticks sit under the hand's brushwoodPivot.
        Assert.Equal(3, ((Transform)GameContent.Get(hand, "brushwoodPivot")).childCount);
        Assert.True(GameController.BrushwoodGameComplete);
    }

    [Fact]
    public void Tent_TwoShapesDrawnNodeByNodeThenThreeStrikesByEachCatOnTheirPilesWin()
    {
        List<NodeGraph> quests = null;
        Play(LevelId.GameTent, root =>
        {
            // The tent controller is added with Add, not Controller, so its music controller is
            // set separately further down; it has two cat Animators.
            var tent = Add<TentGameController>(root, 0, 0, "_cats", new List<Animator> { Add<Animator>(root), Add<Animator>(root) });
            var drive = Add<DrivePilesController>(root, 0, 0, "_tentGame", tent);
            // Two ButtonDrive places, one with _isKompot true and one false, each pointing back at
            // the drive controller.
            GameContent.Set(drive, "_kompotCombatPosition", Add<ButtonDrive>(root, -4, -3, "_isKompot", true, "_driveController", drive).transform);
            GameContent.Set(drive, "_korjCombatPosition", Add<ButtonDrive>(root, 4, -3, "_isKompot", false, "_driveController", drive).transform);
            // Two shapes of three nodes (the first one pulsing), then the pile stage.
            quests = Enumerable.Range(0, 3).Select(i => Add<NodeGraph>(root, 0, 0, "_tentGame", tent)).ToList();
            // Every quest gets three nodes at x = -3, 0 and 3; only the first starts Usable.
            quests.ForEach(quest => quest.Nodes = Enumerable.Range(0, 3).Select(i => Add<NodePoint>(quest.transform, 3 * i - 3, 2, "_graph", quest, "State", i == 0 ? NodeState.Usable : NodeState.InActive)).ToList());
            // Three quests: two node shapes, then the pile stage.
            GameContent.Set(tent, "_quests", quests);
            GameContent.Set(tent, "_driveController", drive);
            GameContent.Set(tent, "_bgMusicController", Add<BGMusicController>(root));
        });
        var game = BaseGameController<TentGameController>.Instance;
        var progress = (TMPro.TextMeshPro)GameContent.Get(game, "_tmpProgress");

        // A tap on a node that does not pulse is refused.
        Player.Tap(quests[0].Nodes[1].transform.position);
        Assert.Equal(NodeState.InActive, quests[0].Nodes[1].State);
        // The six nodes of the first two quests are tapped in order, each only once it is Usable
        // and active.
        foreach (var node in quests.Take(2).SelectMany(quest => quest.Nodes))
        {
            Assert.True(Player.RunUntil(() => node.State == NodeState.Usable && node.gameObject.activeInHierarchy, 120));
            Player.Tap(node.transform.position);
            Assert.Equal(NodeState.Fill, node.State);
        }
        // The progress text reads 0 after both shapes are done.
        Assert.Equal("0", progress.text);

        // The cats walk to their piles; the child taps each cat's place whenever it shows.
        for (var strikes = 0; strikes < 6; strikes++)
        {
            ButtonDrive place = null;
            // FindObjectOfType returns only an active place, so whichever place is showing gets
            // tapped.
            Assert.True(Player.RunUntil(() => (place = UnityEngine.Object.FindObjectOfType<ButtonDrive>()) != null, 600));
            Player.Tap(place.transform.position);
            Assert.False(place.gameObject.activeSelf);
        }
        Assert.True(Player.RunUntil(() => game.State == BaseGameState.Ended, 300));

        // The win is counted once, so the end event is at the level of every other game's.
        AssertWon(game, LevelId.Picnic, "start_L_5", "Time_to_finish_L_6={0}");
        Assert.Equal("0", progress.text);
        Assert.Equal(1, PicnicController.WinLevelsCount);
        // After the win the tent game is no longer set to spawn.
        Assert.False(new SerializedPrefsBool("Gameplay.SpawnTentGame", true).Value);
    }
}
