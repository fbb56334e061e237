/*
 * Holds static game progress shared across scenes, mostly persisted to prefs: the last played and
 * selected character, the tent flag, the berry and overall cycle counters, and the basement and
 * brushwood flags. CharacterForWavingHands uses the last played character and the config list to
 * choose who waves next. BerryToCollect and CollectedBerry derive berry ids from the berry cycle
 * counter. PlayingLevels turns CompletedGameCycles into the list of mini-games to offer. From
 * cycle 5 on it picks at random and records each pick in two history fields, so every read of it
 * changes the results of later reads.
 */
using Games.Berries;
using Advertisment;
using PushNotifications;
using Zenject;
using Random = UnityEngine.Random;
using System;
using System.Linq;
using System.Collections.Generic;

public class GameController
{
    [Inject]
    private PushController _pushController;
   
    /// <summary>
    /// Persisted under an encoded key with a default of 0, which CharacterForWavingHands treats as
    /// no character played yet.
    /// </summary>
    private static readonly SerializedPrefsInt lastPlayedCharacter = new SerializedPrefsInt(StringExtensions.EncryptToBase64("Common.LastPlayedCharacter"), 0);
    /// <summary>
    /// Held only in memory, so it starts as None in every run, unlike the prefs-backed fields.
    /// </summary>
    private static CharacterID _selectedCharacter = CharacterID.None;
    /// <summary>
    /// Defaults to true, which makes PlayingLevels put the tent game in the third slot until false
    /// is written through SpawnTentGame.
    /// </summary>
    private static SerializedPrefsBool _spawnTentGame = new SerializedPrefsBool("Gameplay.SpawnTentGame",true);
   
    public static CharacterID LastPlayedCharacter
    {
        get { return (CharacterID)(lastPlayedCharacter.Value); }
        set { lastPlayedCharacter.Value = (int)value; }
    }
    public static CharacterID CharacterForWavingHands
    {
        get
        {
            // Rotates the config list to start just after the last played character, then returns
            // the first entry not on cooldown. Example with configs [A, B, C, D] and B last
            // played: index 1, firstHalf [A, B], secondHalf [C, D], rotated list [C, D, A, B].
            List<CharacterConfig> baseList = CharacterConfig.Config.Select(obj => obj).ToList();
            if (LastPlayedCharacter == 0) {
                return baseList.First().Character;
            }
            // FindIndex gives -1 for a character missing from the config. Take(0) is then empty,
            // so the list is searched in its own order.
            int characterIndex = baseList.FindIndex(character => character.Character == LastPlayedCharacter);
            // When the last played character is the final entry, the list in its own order already
            // is the rotation, so it is searched directly.
            if (characterIndex == baseList.Count - 1) {
                return baseList.Find(obj => !obj.OnCooldown).Character;
            }
            var firstHalf = baseList.Take(characterIndex + 1);
            var secondHalf = baseList.FindAll(character => !firstHalf.Contains(character));
            secondHalf.AddRange(firstHalf);
            return secondHalf.Find(obj => !obj.OnCooldown).Character;
        }
    }
    public static CharacterID SelectedCharacter
    {
        get { return _selectedCharacter; }
        set
        {
            _selectedCharacter = value;
        }
    }

    public static bool SpawnTentGame {
        set {
            _spawnTentGame.Value = value;
        }
    }
    /// <summary>
    /// Cycles through ids 1 to 3: counter 0 gives 1, 1 gives 2, 2 gives 3, and 3 gives 1 again.
    /// </summary>
    public static BerriesID BerryToCollect {
        get {
            return (BerriesID)(CompletedBerriesGameCycles.Value % 3 + 1);
        }
    }
    /// <summary>
    /// Gives the id that BerryToCollect returned before the last increment. Counter 4 gives 3 % 3 +
    /// 1 = 1, which matches BerryToCollect at 3. At counter 0 the C# remainder of -1 is -1, so the
    /// result is id 0.
    /// </summary>
    public static BerriesID CollectedBerry {
        get {
            return (BerriesID)((CompletedBerriesGameCycles.Value - 1) % 3 + 1);
        }
    }

    /// <summary>
    /// Plain statics, not persisted, so they last only for the running session.
    /// </summary>
    public static List<ProductId> ProductsFromBasement = new List<ProductId>();
    public static bool BasementGameComplete = false;
    public static bool UnlockNewProduct = false;
    public static bool BrushwoodGameComplete = false;


    /// <summary>
    /// Feeds BerryToCollect and CollectedBerry.
    /// </summary>
    public static SerializedPrefsInt CompletedBerriesGameCycles = new SerializedPrefsInt(StringExtensions.EncryptToBase64("Gameplay.CountPlayedBerriesCycles"), 0);

    public static SerializedPrefsInt CompletedGameCycles = new SerializedPrefsInt( StringExtensions.EncryptToBase64("Gameplay.CountPlayedCycles") , 0);

    public static SerializedPrefsInt LastCallVoteCompletedGameCycles = new SerializedPrefsInt( StringExtensions.EncryptToBase64("Common.LastCallVoteCompletedGameCycles"), 0);
    public static SerializedPrefsInt LastCallPushCompletedGameCycles = new SerializedPrefsInt( StringExtensions.EncryptToBase64("Common.LastCallPushCompletedGameCycles"), 0);

    /// <summary>
    /// Cycles 0 to 4 return fixed lists (one game for the first cycle, pairs after it) and leave
    /// the history fields untouched. From cycle 5 on, three games are picked at random and each
    /// pick is filtered against the last two picked sets.
    /// </summary>
    public static List<LevelId> PlayingLevels {
        get {
            if(CompletedGameCycles.Value == 0) {
                return new List<LevelId> { LevelId.GameBerries};
            }

            if(CompletedGameCycles.Value == 1) {
                return new List<LevelId> {
                    LevelId.GameFish,
                    LevelId.GameCaterpillar
                };
            }

            if(CompletedGameCycles.Value == 2) {

                return new List<LevelId> {
                    LevelId.GameMushroom,
                    LevelId.GameApple
                };
            }
            if (CompletedGameCycles.Value == 3) {

                return new List<LevelId> {
                    LevelId.GameBerries,
                    LevelId.GameBatterfly
                };
            }
            if (CompletedGameCycles.Value == 4) {

                return new List<LevelId> {
                    LevelId.GameFish,
                    LevelId.GameCaterpillar
                };
            }

            var lvlIds = new List<LevelId>
            {
                LevelId.GameMushroom,
                LevelId.GameFish
            };
            // A candidate is dropped only when it was in both of the last two sets.
            LevelId firstGame = lvlIds.FindAll(obj => {
                if (!_lastSpawnedLevels.IsNullOrEmpty() && _lastSpawnedLevels.Contains(obj) && !_preLastSpawnedLevels.IsNullOrEmpty() && _preLastSpawnedLevels.Contains(obj)) {
                    return false;
                }
                return true;
            }).GetRandomItem();
            lvlIds = new List<LevelId>
            {
                LevelId.GameApple,
                LevelId.GameBerries
            };
            LevelId secondGame = lvlIds.FindAll(obj => {
                if (!_lastSpawnedLevels.IsNullOrEmpty() && _lastSpawnedLevels.Contains(obj) && !_preLastSpawnedLevels.IsNullOrEmpty() && _preLastSpawnedLevels.Contains(obj)) {
                    return false;
                }
                // A candidate is also dropped when it and firstGame were both in the last set.
                // Example: with last set [Fish, Berries, Tent] and firstGame Fish, only Apple is
                // left.
                if(!_lastSpawnedLevels.IsNullOrEmpty() && _lastSpawnedLevels.Contains(firstGame) && _lastSpawnedLevels.Contains(obj)) {
                    return false;
                }
                return true;
            }).GetRandomItem();
            var thirdGameId = 0;
            // With the flag set, the random pick is skipped and Tent takes the third slot.
            if(_spawnTentGame.Value) {
                thirdGameId = (int)LevelId.GameTent;
            }
            else {
                lvlIds = new List<LevelId>
                {
                    LevelId.GameCaterpillar,
                    LevelId.GameBatterfly,
                    LevelId.GameMushroom,
                    LevelId.GameFish,
                    LevelId.GameTent
                };
                // Mushroom and Fish in this pool can equal firstGame, so the final filter removes
                // it. Apple and Berries are not in the pool, so secondGame cannot repeat here.
                thirdGameId = (int)lvlIds.FindAll(obj => {
                    if (!_lastSpawnedLevels.IsNullOrEmpty() && _lastSpawnedLevels.Contains(obj) && !_preLastSpawnedLevels.IsNullOrEmpty() && _preLastSpawnedLevels.Contains(obj)) {
                        return false;
                    }
                    // If the last set shares the first or second game, every game from the last
                    // set is dropped from this pool.
                    if (!_lastSpawnedLevels.IsNullOrEmpty()) {
                        if (_lastSpawnedLevels.Contains(firstGame) || _lastSpawnedLevels.Contains(secondGame)) {
                            if (_lastSpawnedLevels.Contains(obj)) {
                                return false;
                            }
                        }
                    }
                    return true;
                }).FindAll(obj => obj != firstGame).GetRandomItem();
            }
            
            LevelId thirdGame = (LevelId)thirdGameId;

            lvlIds = new List<LevelId>
            {
                firstGame,
                secondGame,
                thirdGame
            };
            lvlIds.ForEach(obj => {
                UnityEngine.Debug.Log(obj.ToString());
            });
            // Shifts the history so that the old last set becomes the pre-last one. A second read
            // in the same cycle is therefore filtered against the set just returned.
            _preLastSpawnedLevels = _lastSpawnedLevels;
            _lastSpawnedLevels = lvlIds;
            return lvlIds;
        }
    }

    /// <summary>
    /// Null until the first random pick, so the IsNullOrEmpty checks let every candidate through
    /// until then.
    /// </summary>
    private static List<LevelId> _preLastSpawnedLevels;
    private static List<LevelId> _lastSpawnedLevels;
}
