/*
 * Sets up and runs the berry-picking mini-game. Start builds one pool per bush prefab, fills every
 * pivot with a bush from a shuffled set of pools, then calls base.Start. Each time a berry lands
 * in the basket, CheckEndGame ends the game once no berry of the required kind is left on any
 * spawned bush. EndGame freezes the remaining berries, records the win and sends time-to-finish
 * analytics. ShowWinPopup also increments the completed-cycles counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using Zenject;
using Games.Picnic;
using UnityEngine;

namespace Games.Berries
{
    public class BerriesGameController : BaseGameController<BerriesGameController>
    {
        #region Fields

        [SerializeField]
        private BerryBasket basket;

        [SerializeField]
        private List<BerriesBush> _bushes;

        [SerializeField]
        private List<Transform> bushesPivots;
        
        /// <summary>
        /// Holds one pool per bush prefab in _bushes, in the same order.
        /// </summary>
        private List<GenericPool<BerriesBush>> _bushesPools = new List<GenericPool<BerriesBush>>();
        private List<BerriesBush> spawnedBushes = new List<BerriesBush>();

        #endregion

        #region Props

        [Inject] private readonly DiContainer _diContainer;

        [Inject]
        private readonly SoundManager _soundManager;

        protected override string StartGameEventName
        {
            get
            {
                return string.Format("start_L_{0}", 5 + PicnicController.WinLevelsCount);
            }
        }
    
        protected override string EndGameEventName
        {
            get
            {
                return string.Format("Time_to_finish_L_{0}", 5 + PicnicController.WinLevelsCount);
            }
        }

        #endregion

        #region Methods

        protected override void Start()
        {
            FirstSolution = new SerializedPrefsBool(string.Format($"Level.{LevelId.GameBerries.ToString()}.FirstSolution").EncryptToBase64(), true);

            _bushes.ForEach(
                bush =>
                {
                    // Each pool is parented under this controller.
                    _bushesPools.Add(new GenericPool<BerriesBush>(_diContainer, bush.gameObject, 5, transform));
                });
            
            // The list is copied so that padding it leaves _bushesPools unchanged. Each prefab
            // appears once and the extra slots are random repeats, so 3 prefabs and 5 pivots give
            // 3 entries plus 2 duplicates.
            var pools = _bushesPools.Select(pool => pool).ToList();
            while (pools.Count < bushesPivots.Count)
            {
                pools.Add(_bushesPools.GetRandomItem());
            }
            
            // Shuffles the pools by sorting on a random key. When there are fewer pivots than
            // prefabs, only the first entries after the shuffle are used.
            pools = pools.OrderBy(obj => UnityEngine.Random.Range(0f, 1f)).ToList();

            for (int i = 0; i < bushesPivots.Count; i++)
            {
                // A pool that appears several times supplies several bushes.
                var bush = pools[i].GetObjectFromPool();
                var bushT = bush.transform;
                bushT.SetParent(bushesPivots[i]);
                bushT.localPosition = Vector3.zero;
                spawnedBushes.Add(bush);
            }

            base.Start();
        }

        protected override void StartGame()
        {
            base.StartGame();
            // The win popup returns the player to the picnic level.
            PopupWin.LevelToReturn = LevelId.Picnic;
            BerriesCharacter.Instance.StandBase();
        }

        protected override void EndGame()
        {
            // Every berry still on a bush has its current drag interrupted, dragging disabled and
            // its collider turned off, so nothing can be moved after the end.
            spawnedBushes.SelectMany(bush => bush.Berries).ToList().ForEach(
                obj =>
                {
                    obj.InterruptDrag();
                    obj.DragEnabled = false;
                    obj.Collider.enabled = false;
                });
            PicnicController.WinLevel(LevelId.GameBerries);
            // Whole minutes since the game started, rounded up, as in the other mini-games.
            var sessionTimeMin = Mathf.Ceil((_appTimeCounterService.CurrentSessionTimer - _startGameTime) / 60);
            var periodData = AnalyticsBaseEventsSender.PeriodDatas.Find(obj => obj == sessionTimeMin).ToString();
            AnalyticsController.LogEventToAppMetrica("GAME", new List<string>()
            {
                "Time_to_finish_mini_game_sbor_yagod",
                periodData
            });
            base.EndGame();
        }

        protected override void ShowWinPopup()
        {
            base.ShowWinPopup();
            GameController.CompletedBerriesGameCycles.Value++;
        }

        public void CheckEndGame()
        {
            if (State == BaseGameState.Started)
            {
                var berries = spawnedBushes.SelectMany(bush => bush.Berries).ToList();
                // Placed berries have already left their bush lists through OnBasketPlace, so this
                // is true once no remaining berry is the required kind, and also when no berries
                // remain at all.
                if (berries.TrueForAll(berry => berry.BerryID != GameController.BerryToCollect))
                    EndGame();
            }
        }

        protected override void PlayTutorialSound()
        {
            if (State == BaseGameState.Started)
            {
                // The tutorial voice plays only while the game is Started.
                _soundManager.PlayVoice("v_d_tutor_berries", string.Empty);
            }
        }
        #endregion
    }
}
