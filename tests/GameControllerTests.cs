/*
 * Pins down the round selection, berry rotation and waving-character choice that GameController
 * computes from static state and prefs. Each test writes that state directly: the cycle counters,
 * the two private round-history lists through reflection, the character list, and picnic visit
 * times. Seeding UnityEngine.Random before each read of PlayingLevels makes random rounds
 * repeatable. The constructor and Dispose both reset Player and clear the history, so no test sees
 * another test's rounds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Games.Berries;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

public class GameControllerTests : IDisposable
{
    public GameControllerTests()
    {
        Player.Reset();
        SetHistory(null, null);
    }

    public void Dispose()
    {
        Player.Reset();
        SetHistory(null, null);
    }

    // The last two random rounds that GameController keeps in memory.
    private static void SetHistory(List<LevelId> last, List<LevelId> preLast)
    {
        // The fields are found by name. If one is missing, GetField returns null and SetValue
        // throws a NullReferenceException.
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(GameController).GetField("_lastSpawnedLevels", flags).SetValue(null, last);
        typeof(GameController).GetField("_preLastSpawnedLevels", flags).SetValue(null, preLast);
    }

    private static void SetLastPicnic(CharacterID character, DateTime time)
    {
        // Stores the time under the Base64-encoded Guests.<character>.LastPicnicVisitTime key. The
        // tests pass DateTime.Now to put a character on cooldown.
        new SerializedPrefsTime(string.Format("Guests.{0}.LastPicnicVisitTime", character).EncryptToBase64(), new DateTime()).Value = time;
    }

    private static void UseCharacters(params CharacterID[] characters)
    {
        // Replaces the whole list, so only the given characters exist, in the order given.
        // CharacterForWavingHands walks that order.
        CharacterConfig.Config = new List<CharacterConfig>();
        foreach (CharacterID character in characters)
        {
            CharacterConfig.Config.Add(new CharacterConfig(character, true, false, false));
        }
    }

    [Fact]
    public void TheFirstFiveCyclesPlayFixedRounds()
    {
        var rounds = new[]
        {
            new List<LevelId> { LevelId.GameBerries },
            new List<LevelId> { LevelId.GameFish, LevelId.GameCaterpillar },
            new List<LevelId> { LevelId.GameMushroom, LevelId.GameApple },
            new List<LevelId> { LevelId.GameBerries, LevelId.GameBatterfly },
            new List<LevelId> { LevelId.GameFish, LevelId.GameCaterpillar }
        };

        // Cycles 0 to 4 give a single game first, then pairs.
        for (int cycle = 0; cycle < rounds.Length; cycle++)
        {
            GameController.CompletedGameCycles.Value = cycle;
            Assert.Equal(rounds[cycle], GameController.PlayingLevels);
        }
    }

    [Fact]
    public void ARandomRoundLeavesOutAGameOfBothLastRoundsAndRepeatsNoGameBesideARepeatedFirst()
    {
        GameController.CompletedGameCycles.Value = 5;
        var last = new List<LevelId> { LevelId.GameFish, LevelId.GameApple, LevelId.GameMushroom };
        var preLast = new List<LevelId> { LevelId.GameMushroom, LevelId.GameBerries, LevelId.GameTent };

        // All ten seeds must give the same round, so none of it may depend on the random draw.
        for (int seed = 0; seed < 10; seed++)
        {
            Random.InitState(seed);
            SetHistory(last, preLast);

            // Mushroom played in both last rounds, so Fish comes first; Fish repeats the last
            // round, so Apple (also in it) cannot come second; the tent stays forced third.
            Assert.Equal(new List<LevelId> { LevelId.GameFish, LevelId.GameBerries, LevelId.GameTent }, GameController.PlayingLevels);
        }
    }

    [Fact]
    public void WithoutTheTentForcedTheThirdGameComesFromOutsideTheLastRoundAndTheHistoryMovesOn()
    {
        // Cycle 7, with the tent no longer forced into third place.
        GameController.CompletedGameCycles.Value = 7;
        GameController.SpawnTentGame = false;
        var last = new List<LevelId> { LevelId.GameFish, LevelId.GameApple, LevelId.GameMushroom };
        var thirds = new HashSet<LevelId>();

        // The first two games are the same for every seed; only the third varies with it.
        for (int seed = 0; seed < 20; seed++)
        {
            Random.InitState(seed);
            SetHistory(last, new List<LevelId> { LevelId.GameMushroom, LevelId.GameBerries, LevelId.GameTent });
            List<LevelId> round = GameController.PlayingLevels;

            Assert.Equal(LevelId.GameFish, round[0]);
            Assert.Equal(LevelId.GameBerries, round[1]);
            thirds.Add(round[2]);

            // The round just drawn is now the last one: Fish played in it and in the one before.
            Random.InitState(seed);
            Assert.Equal(LevelId.GameMushroom, GameController.PlayingLevels[0]);
        }

        // Over the 20 seeds every third game comes from Caterpillar, Batterfly or Tent, never from
        // Fish, Apple or Mushroom of the last round, and all three appear.
        Assert.Equal(new HashSet<LevelId> { LevelId.GameCaterpillar, LevelId.GameBatterfly, LevelId.GameTent }, thirds);
    }

    [Fact]
    public void TheBerryToCollectTurnsOverEveryBerriesCycle()
    {
        var toCollect = new List<BerriesID>();
        var collected = new List<BerriesID>();
        // BerryToCollect cycles Red, Blue, Raspberry and wraps back to Red. CollectedBerry lags
        // one cycle behind and is None at cycle 0.
        for (int cycle = 0; cycle < 5; cycle++)
        {
            GameController.CompletedBerriesGameCycles.Value = cycle;
            toCollect.Add(GameController.BerryToCollect);
            collected.Add(GameController.CollectedBerry);
        }

        Assert.Equal(new[] { BerriesID.Red, BerriesID.Blue, BerriesID.Raspberry, BerriesID.Red, BerriesID.Blue }, toCollect);
        Assert.Equal(new[] { BerriesID.None, BerriesID.Red, BerriesID.Blue, BerriesID.Raspberry, BerriesID.Red }, collected);
    }

    [Fact]
    public void BeforeAnyGameTheFirstCharacterWaves()
    {
        UseCharacters(CharacterID.Shurup, CharacterID.Sazhik, CharacterID.Gorchica);
        // LastPlayedCharacter is not set here, so Shurup, first in the list, waves even though its
        // picnic visit was just now.
        SetLastPicnic(CharacterID.Shurup, DateTime.Now);

        Assert.Equal(CharacterID.Shurup, GameController.CharacterForWavingHands);
    }

    [Fact]
    public void TheCharacterAfterTheLastPlayedWavesSkippingThoseOnCooldownAndWrappingAround()
    {
        UseCharacters(CharacterID.Shurup, CharacterID.Sazhik, CharacterID.Gorchica, CharacterID.Lapa);
        // After Sazhik comes Gorchica. With Gorchica and Lapa both on cooldown, the search runs
        // past the end of the list and wraps to Shurup.
        GameController.LastPlayedCharacter = CharacterID.Sazhik;
        Assert.Equal(CharacterID.Gorchica, GameController.CharacterForWavingHands);

        SetLastPicnic(CharacterID.Gorchica, DateTime.Now);
        SetLastPicnic(CharacterID.Lapa, DateTime.Now);
        Assert.Equal(CharacterID.Shurup, GameController.CharacterForWavingHands);
    }

    [Fact]
    public void AfterTheLastCharacterTheFirstOneOffCooldownWaves()
    {
        UseCharacters(CharacterID.Shurup, CharacterID.Sazhik, CharacterID.Gorchica);
        // Gorchica is last in the list, so the search wraps to Shurup, skips it because it is on
        // cooldown, and lands on Sazhik.
        GameController.LastPlayedCharacter = CharacterID.Gorchica;
        SetLastPicnic(CharacterID.Shurup, DateTime.Now);

        Assert.Equal(CharacterID.Sazhik, GameController.CharacterForWavingHands);
    }
}
