using System.Collections.Generic;
using System.Linq;
using Analytics;
using DG.Tweening;
using TMPro;
using UnityEngine;
using Zenject;
using Random = System.Random;

namespace Games.Mushroom
{
    /// <summary>
    /// Spawns one mushroom at a time in a random bush. The game ends once MushroomCollected reaches
    /// mushroomCollectedToWin.
    /// </summary>
    public class MushroomGameController : BaseGameController<MushroomGameController>
    {
        [Inject] private readonly DiContainer _diContainer;
        [Inject] private readonly SoundManager _soundManager;

        [SerializeField] private int mushroomCollectedToWin;
        [System.NonSerialized, HideInInspector] private int mushroomCollected;

        public int MushroomCollected
        {
            get => mushroomCollected;
            // Keeps the bar and the remaining count in step. For example, with a target of 10 and
            // 3 collected, the bar shows 0.3 and the text shows "7".
            set
            {
                mushroomCollected = value;
                counterProgressBar.Value = mushroomCollected / (float) mushroomCollectedToWin;
                counterVisualizer.text = (mushroomCollectedToWin - mushroomCollected).ToString();
            }
        }

        [SerializeField] private tk2dUIProgressBar counterProgressBar;

        [SerializeField] private TextMeshPro counterVisualizer;

        [SerializeField] private MushroomBasket basket;

        [SerializeField] private List<MushroomController> mushroomSamples;

        [SerializeField] private List<MushroomBush> bushSamples;

        [SerializeField] private List<Transform> bushPivots;

        private List<GenericPool<MushroomController>> mushroomPools = new List<GenericPool<MushroomController>>();

        private List<MushroomBush> spawnedBushes = new List<MushroomBush>();

        private List<GenericPool<MushroomBush>> bushPools = new List<GenericPool<MushroomBush>>();

        private List<MushroomID> oldSpawnedMushrooms = new List<MushroomID>();
        private List<MushroomID> spawnedMushrooms;

        private MushroomBush oldBush;

        protected override string StartGameEventName => $"start_L_{Picnic.PicnicController.WinLevelsCount + 5}";
        protected override string EndGameEventName => $"Time_to_finish_L_{Picnic.PicnicController.WinLevelsCount + 5}";


        protected override void Start()
        {
            FirstSolution = new SerializedPrefsBool(
                $"Level.{LevelId.GameMushroom.ToString()}.FirstSolution".EncryptToBase64(), true);

            mushroomSamples.ForEach(mushroom =>
                mushroomPools.Add(_diContainer.Instantiate<GenericPool<MushroomController>>
                (new object[] {mushroom.gameObject, 5, transform})));
            bushSamples.ForEach(bush =>
                bushPools.Add(_diContainer.Instantiate<GenericPool<MushroomBush>>
                (new object[] {bush.gameObject, 5, transform})));

            // Each pass fills one random empty pivot. A pivot that already has a child counts as
            // filled. With no pivots at all, the loop is skipped.
            while (!bushPivots.TrueForAll(pivot => pivot.childCount > 0))
            {
                var bush = bushPools.GetRandomItem().GetObjectFromPool();

                var bushTransform = bush.transform;
                bushTransform.SetParent(bushPivots.FindAll(pivot => pivot.childCount == 0).GetRandomItem());
                bushTransform.localPosition = Vector3.zero;

                spawnedBushes.Add(bush);
            }

            base.Start();
        }

        protected override void StartGame()
        {
            FirstSolution = new SerializedPrefsBool(
                $"Level.{LevelId.GameMushroom.ToString()}.FirstSolution".EncryptToBase64(), true);
            counterProgressBar.Value = 0;
            counterVisualizer.text = mushroomCollectedToWin.ToString();
            PopupWin.LevelToReturn = LevelId.Picnic;
            OpenNextBush();
            base.StartGame();
        }

        protected override void EndGame()
        {
            Picnic.PicnicController.WinLevel(LevelId.GameMushroom);
            // Rounds the session length up to whole minutes, so 61 s becomes 2.
            float sessionTimeMin = Mathf.Ceil((_appTimeCounterService.CurrentSessionTimer - _startGameTime) / 60);
            var analyticsData = AnalyticsBaseEventsSender.PeriodDatas.Find(
                obj => obj == sessionTimeMin).ToString();
            var sectorEventParams = new List<string>
            {
                "Time_to_finish_mini_game_sbor_gribov",
                analyticsData
            };
            AnalyticsController.LogEventToAppMetrica("GAME", sectorEventParams);
            base.EndGame();
        }

        /// <summary>
        /// Ends the game when the target is reached, but only from the Started state, so repeated
        /// calls end it once. Otherwise it places the next mushroom.
        /// </summary>
        public void OpenNextBush()
        {
            MushroomCharacter.Instance.StandBase();

            if (mushroomCollected >= mushroomCollectedToWin)
            {
                if (State == BaseGameState.Started)
                {
                    EndGame();
                }
            }
            else
            {
                GenericPool<MushroomController> mushroomPool;
                MushroomController mushroom;
                
                // oldSpawnedMushrooms only ever holds a run of identical IDs, because a different
                // ID clears it below. After three in a row the next kind is forced to differ. For
                // example, A, A, A is always followed by something other than A.
                if (oldSpawnedMushrooms.Count >= 3)
                {
                    mushroomPool = mushroomPools.FindAll(
                            obj => obj.GetOrigin().MushroomID != oldSpawnedMushrooms.Last()
                    ).GetRandomItem();

                    mushroom = mushroomPool.GetObjectFromPool();
                        
                    oldSpawnedMushrooms.Clear();
                }
                else
                {
                    mushroomPool = mushroomPools.GetRandomItem();
                    mushroom = mushroomPool.GetObjectFromPool();

                    if (!oldSpawnedMushrooms.IsNullOrEmpty() && mushroom.MushroomID != oldSpawnedMushrooms.Last())
                    {
                        oldSpawnedMushrooms.Clear();
                    }
                }
                
                oldSpawnedMushrooms.Add(mushroom.MushroomID);

                // Skips the bush used last time, so the same bush never opens twice in a row. This
                // needs at least two spawned bushes to leave a candidate.
                var bush = spawnedBushes.FindAll(t => t != oldBush).GetRandomItem();

                var mushroomTransform = mushroom.transform;
                oldBush = bush;
                mushroom.DragEnabled = false;
                mushroom.Basket = basket;
                bush.Musroom = mushroom;
                mushroom.Bush = bush;
                mushroom.Pool = mushroomPool;
                mushroomTransform.SetParent(bush.MushroomSetupPivot);
                mushroomTransform.localPosition = Vector3.zero;
                
                bush.Animate();
            }
        }

        protected override void PlayTutorialSound()
        {
            if (State == BaseGameState.Started)
            {
                _soundManager.PlayVoice("v_d_tutor_mushroom");
            }
        }
    }
}
