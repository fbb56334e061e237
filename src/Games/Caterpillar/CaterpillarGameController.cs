/*
 * Runs the caterpillar mini-game. Start keeps only the flowers that are in view and shows the
 * counter. StartGame marks the game Started and starts cocoon and caterpillar spawning with a
 * start voice. Each successful tap calls ButterflySpawn, which plays feedback, counts up to ten
 * and launches an idle butterfly. The tenth catch ends the game, records the win on the picnic
 * controller and logs a time bucket.
 */
namespace Games.Caterpillar
{
    using System.Collections.Generic;
    using System.Linq;
    using Analytics;
    using Common.SoundController;
    using DG.Tweening;
    using TMPro;
    using UnityEngine;
    using Zenject;

    public class CaterpillarGameController : BaseGameController<CaterpillarGameController>
    {
        const int ButterflyToCatchCount = 10;

        [Inject]
        private readonly SoundManager _soundManager;
        [SerializeField]
        tk2dCamera sceneCamera;

        public tk2dCamera SceneCamera { get { return sceneCamera; } }

        [SerializeField]
        tk2dUIProgressBar counterProgressBar;
        [SerializeField]
        TextMeshPro counterVisualizer;
        [SerializeField]
        BatterflyChar character;

        [Header("Cocoons")]

        [SerializeField]
        CaterpillarCocoon cocoon;

        public List<CaterpillarFlower> Flowers { get { return flowers; } }

        [SerializeField]
        public List<CaterpillarFlower> flowers = new List<CaterpillarFlower>();

        [Header("Caterpillars")]

        [SerializeField]
        CaterpillarCaterpillar caterpillar;

        [SerializeField]
        ParticleSystem particles;

        [Header("Butterflies")]

        [SerializeField]
        public List<CaterpillarBatterfly> butterflies = new List<CaterpillarBatterfly>();

        int butterflyCount;
        CaterpillarBatterfly lastBatterfly;

        List<string> _startVoices = new List<string>() //VOX
        {
            "v_d_caterpiesStart1",
            "v_d_caterpiesStart2"
        };

        List<string> _rightActionVoice = new List<string>() //VOX
        {
            "v_d_caterpies_rightTap1",
            "v_d_caterpies_rightTap2",
            "v_d_popupWin_grats2"
        };

        protected override string StartGameEventName
        {
            // The level number is offset by the picnic wins, so two wins give start_L_7.
            get { return string.Format("start_L_{0}", 5 + Games.Picnic.PicnicController.WinLevelsCount); }
        }

        protected override string EndGameEventName
        {
            get { return string.Format("Time_to_finish_L_{0}", 5 + Games.Picnic.PicnicController.WinLevelsCount); }
        }

        protected override void Start()
        {       
            FirstSolution = new SerializedPrefsBool(string.Format("Level.{0}.FirstSolution", LevelId.GameCaterpillar.ToString()).EncryptToBase64(), true);

            RefreshProgressPanel();

            // Must run before spawning starts, because cocoons choose from Flowers.
            flowers = flowers.Where(flower => flower.IsInScene).ToList();

            base.Start();
        }

        protected override void StartGame()
        {
            // The base StartGame is not called, so this sets State and logs the start event
            // itself. State must be Started before StartSpawn, because Spawn checks it.
            State = BaseGameState.Started;

            var eventName = StartGameEventName;
            // Stored so that EndGame can compute the play duration.
            this._startGameTime = _appTimeCounterService.CurrentSessionTimer;
            if (!string.IsNullOrEmpty(eventName))
            {
                AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { eventName });
            }

            cocoon.StartSpawn();
            caterpillar.StartSpawn();

            StartCaterpillarVoice();
        }

        void StartCaterpillarVoice()
        {
            idleSoundsAvailble = false;

            Debug.Log(1);

            _soundManager.PlayVoice(_startVoices.GetRandomItem(), "Voice", () =>
            {
                Debug.Log(2);

                if (FirstSolution.Value)
                {
                    PlayTutorialSound();
                }

                idleSoundsAvailble = true;
            });
        }


        protected override void EndGame()
        {

            Games.Picnic.PicnicController.WinLevel(LevelId.GameCaterpillar);

            // Minutes rounded up. Example: a 61-second game gives 2.
            float sessionTimeMin = Mathf.Ceil((_appTimeCounterService.CurrentSessionTimer - _startGameTime) / 60f);

            // Find returns the matching period, or the element type's default when none matches.
            var periodData = Analytics.AnalyticsBaseEventsSender.PeriodDatas
                .Find(obj => obj == sessionTimeMin).ToString();

            AnalyticsController.LogEventToAppMetrica("GAME",
                new List<string>() { "Time_to_finish_mini_game_gusenici", periodData });

            base.EndGame();
        }

        public void ButterflySpawn(Vector3 pos)
        {
            _soundManager.PlaySfx("gameCommon_rightAction");
            _soundManager.PlayVoice(_rightActionVoice.GetRandomItem());
            particles.transform.position = pos;
            particles.Play(true);

            character.StartHappyAnimation();

            // The counter caps at ten. Later taps still play the effects and launch butterflies,
            // and EndGame fires only once, when the count first reaches ten.
            if (butterflyCount < ButterflyToCatchCount)
            {
                butterflyCount++;
                RefreshProgressPanel();

                if (State == BaseGameState.Started && butterflyCount == ButterflyToCatchCount)
                {
                    EndGame();
                }
            }

            // Needs at least one butterfly that is idle and is not the previous one; otherwise the
            // list passed to GetRandomItem is empty.
            lastBatterfly = butterflies
                  .Where(butterfly => !butterfly.IsMoved && butterfly != lastBatterfly)
                  .ToList()
                  .GetRandomItem();

            lastBatterfly.Movement(pos);
        }

        void RefreshProgressPanel()
        {
            // Example: three catches fill the bar to 0.3 and display 7 remaining.
            counterProgressBar.Value = butterflyCount / (float)ButterflyToCatchCount;
            counterVisualizer.text = (ButterflyToCatchCount - butterflyCount).ToString();
        }

        protected override void PlayTutorialSound()
        {
            if (State == BaseGameState.Started)
            {
                _soundManager.PlayVoice("v_d_tutor_caterpies_tapToStart", string.Empty);
            }
        }
    }
}
