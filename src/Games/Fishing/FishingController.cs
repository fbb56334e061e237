/*
 * Runs the fishing mini-game. It spawns pooled fish and sticks that cross the water, forwards
 * clicks and catches to the character, counts caught fish and ends the game once the target is
 * reached. StartGame resets the counter display and starts FishSpawnLoop, which reschedules itself
 * every 1–3 s. Each spawn takes a pool different from the previous one and launches the object
 * with a linear, speed-based tween; when that tween completes, the object is released back to its
 * pool. Fish tweens are kept, so a stick hitting the water can speed every moving fish up
 * fivefold.
 */
using Analytics;
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Zenject;

namespace Games.Fishing
{
    /// <summary>
    /// отвечает за спавн рыбы и палочек и даже попадание
    /// </summary>
    public class FishingController : BaseGameController<FishingController>
    {

        [Inject] private readonly SoundManager _soundManager;

        /// <summary>
        /// Divisor for the progress bar; a value of 0 would give a non-finite bar value.
        /// </summary>
        [SerializeField] private int countFishToCatch = 5;

        private int fishesCatched;

        public int FishesCatched
        {
            get { return fishesCatched; }
            // Each assignment refreshes the bar and the remaining count, e.g. 3 of 5 gives a bar
            // of 0.6 and the text "2". EndGame fires only while the state is Started and the count
            // has reached the target.
            set
            {
                fishesCatched = value;
                // The float cast prevents integer division, which would keep the bar at 0 until
                // the goal is reached.
                counterProgressBar.Value = (float)fishesCatched / countFishToCatch;
                counterVisualizer.text = (countFishToCatch - fishesCatched).ToString();
                if (State == BaseGameState.Started && fishesCatched >= countFishToCatch)
                {
                    EndGame();
                }
            }
        }

        [SerializeField] private tk2dUIProgressBar counterProgressBar;
        [SerializeField] private TextMeshPro counterVisualizer;

        [SerializeField] private FishingCharacterController character;
        [SerializeField] private FishingHookController hook;

        [SerializeField] private List<FishController> fishes;
        [SerializeField] private List<StickController> sticks;

        private List<GenericPool<BaseObjectInWater>> fishesPool = new List<GenericPool<BaseObjectInWater>>();
        /// <summary>
        /// Holds the move tween of every spawned fish. Entries are only ever added, so
        /// StickHitWater filters out tweens that are no longer playing.
        /// </summary>
        private List<Tweener> spawnedFishes = new List<Tweener>();
        private List<GenericPool<BaseObjectInWater>> sticksPool = new List<GenericPool<BaseObjectInWater>>();

        [SerializeField] private Transform fishLeftBottonSpawnPoint;
        [SerializeField] private Transform fishRightTopSpawnPoint;

        [SerializeField] private float fishSpeedMin;
        [SerializeField] private float fishSpeedMax;

        protected override string StartGameEventName
        {
            // The event name uses level number 5 plus WinLevelsCount, so 2 wins give "start_L_7".
            get { return $"start_L_{5 + Picnic.PicnicController.WinLevelsCount}"; }
        }

        protected override string EndGameEventName
        {
            get { return $"Time_to_finish_L_{5 + Picnic.PicnicController.WinLevelsCount}"; }
        }

        /// <summary>
        /// A click casts only while the game is Started; the character also ignores casts while it
        /// is animating.
        /// </summary>
        public void ClickOnWater(Vector3 pos)
        {
            if (State == BaseGameState.Started)
            {
                character.ThrowHook(pos);
            }
        }

        public void FishCatched(FishController fish)
        {
            character.FishCatched(fish);
        }

        public void StickCatched(StickController stick)
        {
            character.StickCatched(stick);
        }

        protected override void Start()
        {
            // Stored under a key built from the level id and passed through EncryptToBase64,
            // defaulting to true.
            FirstSolution = new SerializedPrefsBool($"Level.{LevelId.GameFish.ToString()}.FirstSolution".EncryptToBase64(), true);

            // One pool per prefab, each created with 5 objects under this transform; they are
            // built before base.Start runs.
            fishes.ForEach(fish => fishesPool.Add(new GenericPool<BaseObjectInWater>(null, fish.gameObject, 5, transform)));
            sticks.ForEach(stick => sticksPool.Add(new GenericPool<BaseObjectInWater>(null, stick.gameObject, 5, transform)));
            base.Start();
        }

        protected override void StartGame()
        {
            base.StartGame();
            counterProgressBar.Value = 0;
            counterVisualizer.text = countFishToCatch.ToString();
            PopupWin.LevelToReturn = LevelId.Picnic;
            FishSpawnLoop();
        }

        private void PlayBGFishMusic()
        {
            _soundManager.PlaySound("bgGameFish", SoundGroup.Music, "music", false, false, PlayBGFishMusic);
        }

        private GenericPool<BaseObjectInWater> oldStickPool;
        private GenericPool<BaseObjectInWater> oldFishPool;
        protected override void EndGame()
        {
            Picnic.PicnicController.WinLevel(LevelId.GameFish);
            // Session minutes are rounded up, so 130 s gives ceil(2.17) = 3.
            float sessionTimeMin = Mathf.Ceil((_appTimeCounterService.CurrentSessionTimer - this._startGameTime) / 60f);
            // If the rounded minutes are not in PeriodDatas, Find returns the element type's
            // default value.
            string sessionPeriod = AnalyticsBaseEventsSender.PeriodDatas.Find(obj => obj == sessionTimeMin).ToString();

            AnalyticsController.LogEventToAppMetrica("GAME", new List<string> { "Time_to_finish_mini_game_rybalka", sessionPeriod });

            base.EndGame();

        }

        protected override void PlayTutorialSound()
        {
            if (State == BaseGameState.Started) _soundManager.PlayVoice("v_d_tutor_fish");
        }

        private void FishSpawnLoop()
        {
            // A draw above 0.3 spawns a fish, giving about 70% fish and 30% sticks.
            if (UnityEngine.Random.Range(0f, 1f) > 0.3f)
            {
                SpawnFish();
            }
            else
            {
                SpawnStick();
            }

            // Reschedules itself through Invoke by method name, with a random 1–3 s gap.
            Invoke("FishSpawnLoop", UnityEngine.Random.Range(1f, 3f));
        }

        private void SpawnStick()
        {
            // Excluding the previously used pool keeps two consecutive sticks from coming from the
            // same prefab.
            var randomPool = sticksPool.FindAll(obj => obj != oldStickPool).GetRandomItem<GenericPool<BaseObjectInWater>>();
            BaseObjectInWater objectFromPool = randomPool.GetObjectFromPool();
            // The object must know its own pool so that Release returns it to the right one.
            objectFromPool.Pool = randomPool;
            oldStickPool = randomPool;
            LauchObjectInwater(objectFromPool, true);
        }

        private void SpawnFish()
        {
            var randomPool = fishesPool.FindAll(obj => obj != oldFishPool).GetRandomItem<GenericPool<BaseObjectInWater>>();
            BaseObjectInWater objectFromPool = randomPool.GetObjectFromPool();
            objectFromPool.Pool = randomPool;
            oldFishPool = randomPool;
            LauchObjectInwater(objectFromPool);
        }

        private void LauchObjectInwater(BaseObjectInWater objectInWater, bool oneDirection = false)
        {
            // Sticks always enter from the right. Fish take either side with even odds. Y is drawn
            // between the two spawn points' heights, and z is within ±1 of the top point's z.
            if (UnityEngine.Random.Range(0, 1f) < 0.5f || oneDirection)
            {
                objectInWater.transform.localScale = Vector3.one;
                objectInWater.transform.position = new Vector3(fishRightTopSpawnPoint.position.x,
                    fishRightTopSpawnPoint.position.y - UnityEngine.Random.Range(0, fishRightTopSpawnPoint.position.y - fishLeftBottonSpawnPoint.position.y),
                    fishRightTopSpawnPoint.position.z + UnityEngine.Random.Range(-1, 1f)
                    );

                // The duration argument is a speed in units per second because of SetSpeedBased.
                // The tween keeps y and z, so the object crosses straight to the left point's x.
                var moveTween = objectInWater.transform
                    .DOMove(new Vector3(
                    fishLeftBottonSpawnPoint.position.x,
                    objectInWater.transform.position.y,
                    objectInWater.transform.position.z),
                    UnityEngine.Random.Range(fishSpeedMin, fishSpeedMax))
                    .SetSpeedBased()
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                {
                    objectInWater.Release();
                });
                if (objectInWater is FishController)
                {
                    spawnedFishes.Add(moveTween);
                }

            }
            else
            {
                // A scale x of -1 mirrors the sprite so it faces right while it moves left to
                // right.
                objectInWater.transform.localScale = new Vector3(-1, 1, 1);
                objectInWater.transform.position = new Vector3(fishLeftBottonSpawnPoint.position.x,
                    fishRightTopSpawnPoint.position.y - UnityEngine.Random.Range(0, fishRightTopSpawnPoint.position.y - fishLeftBottonSpawnPoint.position.y),
                    fishRightTopSpawnPoint.position.z + UnityEngine.Random.Range(-1, 1f)
                    );

                var moveTween = objectInWater.transform
                    .DOMove(new Vector3(
                    fishRightTopSpawnPoint.position.x,
                    objectInWater.transform.position.y,
                    objectInWater.transform.position.z),
                    UnityEngine.Random.Range(fishSpeedMin, fishSpeedMax))
                    .SetSpeedBased()
                    .SetEase(Ease.Linear)
                    .OnComplete(() =>
                    {
                        objectInWater.Release();
                    });
                if (objectInWater is FishController)
                {
                    spawnedFishes.Add(moveTween);
                }
            }
        }

        /// <summary>
        /// Plays a splash, then sets timeScale to 5 on every fish tween still playing, so those
        /// fish flee at five times their speed until their tweens end. The stick itself then drifts
        /// to the left edge and is released.
        /// </summary>
        public void StickHitWater(BaseObjectInWater stick)
        {
            _soundManager.PlaySfx("gameFish_waterSplash");
            spawnedFishes.FindAll(tweener => tweener != null && tweener.IsPlaying()).ForEach(tweener =>
            {
                tweener.timeScale = 5;
            });
            stick.transform
                .DOMove(new Vector3(
                    fishLeftBottonSpawnPoint.position.x,
                    stick.transform.position.y,
                    stick.transform.position.z),
                    UnityEngine.Random.Range(fishSpeedMin, fishSpeedMax))
                .SetSpeedBased()
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    stick.Release();
                });
        }
    }
}
