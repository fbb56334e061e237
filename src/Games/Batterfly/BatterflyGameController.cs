/*
 * Runs the butterfly-catching mini-game. After StartGame, a repeating timer launches a random
 * hidden butterfly while fewer than two are on screen. Catch runs the catcher coroutine with input
 * blocked, then counts the catch and refreshes the progress bar and remaining-count text. When the
 * count reaches ten while the game is Started, EndGame stops spawning, records the win with
 * PicnicController and sends a time-to-finish analytics event before the base end logic. Start
 * creates the FirstSolution preference and draws the empty panel before base.Start runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using Zenject;
using Games.Picnic;
using UnityEngine;

namespace Games.Batterfly
{
    public class BatterflyGameController : BaseGameController<BatterflyGameController>
    {
        #region Static

        /// <summary>
        /// Catches needed to finish the game, and also the divisor for the progress bar fill.
        /// </summary>
        private const int ButterflyToCatchCount = 10;

        #endregion

        #region Fields

        [SerializeField]
        private tk2dCamera sceneCamera;

        [SerializeField]
        private tk2dUIProgressBar counterProgressBar;

        [SerializeField]
        private TMPro.TextMeshPro counterVisualizer;

        [SerializeField]
        private BatterflyChar character;

        [SerializeField]
        private ParticleSystem particles;

        [SerializeField]
        private BatterflyCatcher catcher;

        [SerializeField]
        private List<BatterflyBatterfly> butterflies = new List<BatterflyBatterfly>();

        private int butterflyCount = 0;
        /// <summary>
        /// Remembered so that the next spawn picks a different butterfly from the one launched
        /// last.
        /// </summary>
        private BatterflyBatterfly lastBatterfly;
        /// <summary>
        /// Voice keys for StartBatterflyVoice, one of which is chosen at random each time it runs.
        /// </summary>
        private List<string> _startVoices = new List<string>()
        {
            "v_d_batterfliesStart1",
            "v_d_batterfliesStart2",
            "v_d_batterfliesStart3"
        };

        #endregion

        #region Props

        [Inject]
        private readonly SoundManager _soundManager;

        public tk2dCamera SceneCamera => sceneCamera;
        /// <summary>
        /// Set to false for the duration of each catch coroutine and back to true when the catcher
        /// animation ends.
        /// </summary>
        public bool IsInputEnabled { get; private set; }

        protected override string StartGameEventName
        {
            get
            {
                // The level number is offset by 5 from the count of won picnic levels, so 2 wins
                // gives "start_L_7".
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
            // The preference key is built from the level id and then Base64-encoded, and the
            // default value is true.
            FirstSolution = new SerializedPrefsBool(string.Format($"Level.{LevelId.GameBatterfly.ToString()}.FirstSolution").EncryptToBase64(), true);
            IsInputEnabled = true;
            // Before any catch this shows an empty bar and "10" remaining.
            RefreshProgressPanel();
            base.Start();
        }

        protected override void StartGame()
        {
            base.StartGame();
            // The first spawn comes after 1 s and then one every 2.5 s; the call goes by method
            // name, so renaming SpawnBatterfly stops it without a compile error.
            InvokeRepeating("SpawnBatterfly", 1, 2.5f);
            
        }

        private void StartBatterflyVoice()
        {
            // Idle sounds stay off until the start voice, and the tutorial voice on a first
            // solution, have been queued from the completion callback.
            idleSoundsAvailble = false;
            _soundManager.PlayVoice(_startVoices.GetRandomItem(), "Voice", () =>
            {
                if (FirstSolution.Value)
                    PlayTutorialSound();
                idleSoundsAvailble = true;
            });
        }

        protected override void EndGame()
        {
            // Stops the spawn timer so no butterfly launches after the end.
            CancelInvoke("SpawnBatterfly");
            PicnicController.WinLevel(LevelId.GameBatterfly);
            // Elapsed session seconds are turned into whole minutes, rounded up, so 61 s becomes
            // 2.
            var sessionTimeMin = Mathf.Ceil((_appTimeCounterService.CurrentSessionTimer - _startGameTime) / 60);
            var periodData = AnalyticsBaseEventsSender.PeriodDatas.Find(obj => obj == sessionTimeMin).ToString();
            AnalyticsController.LogEventToAppMetrica("GAME", new List<string>()
            {
                "Time_to_finish_mini_game_lovlya_babochek",
                periodData
            });
            base.EndGame();
        }

        private void SpawnBatterfly()
        {
            // Keeps at most two butterflies on screen; at two or more this tick does nothing.
            if (butterflies.Where(butterfly => butterfly.IsShown).Count() < 2)
            {
                lastBatterfly = butterflies.Where(butterfly => !butterfly.IsShown && butterfly != lastBatterfly).ToList().GetRandomItem();
                lastBatterfly.Movement();
            }
        }

        public void Catch(BatterflyBatterfly batterfly)
        {
            // Catches after the target is reached start no coroutine.
            if (butterflyCount < ButterflyToCatchCount)
                StartCoroutine(CatchCoroutine(batterfly));
        }

        IEnumerator CatchCoroutine(BatterflyBatterfly batterfly)
        {
            IsInputEnabled = false;
            yield return StartCoroutine(catcher.CatcherCoroutine(batterfly));
            character.StartHappyAnimation();
            IsInputEnabled = true;
            // Several catch coroutines can run at once, so the count is checked again after
            // waiting in case another one already reached the target.
            if (butterflyCount < ButterflyToCatchCount)
            {
                butterflyCount++;
                RefreshProgressPanel();
                // EndGame runs only once, on the catch that brings the count to exactly ten while
                // the game is Started.
                if (State == BaseGameState.Started
                    && butterflyCount == ButterflyToCatchCount)
                {
                    EndGame();
                }
            }
        }

        public void ShowParticles(Vector3 pos)
        {
            particles.transform.position = pos;
            particles.Play(true);
        }

        private void RefreshProgressPanel()
        {
            // The float cast avoids integer division, so 3 catches give a 0.3 fill and "7" as the
            // text.
            counterProgressBar.Value = (float) butterflyCount / ButterflyToCatchCount;
            counterVisualizer.text = (ButterflyToCatchCount - butterflyCount).ToString();
        }

        protected override void PlayTutorialSound()
        {
            // The tutorial voice plays only while the game is Started.
            if (State == BaseGameState.Started)
            {
                _soundManager.PlayVoice("v_d_tutor_batterflies_tapToStart", string.Empty);
            }
        }
        #endregion
    }
}
