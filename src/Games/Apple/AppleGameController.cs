/*
 * Runs the apple mini-game. Starting it begins fruit spawning and a random start voice. Each fruit
 * reported by the character is counted and updates the progress bar and the remaining-count text,
 * and the game ends after 15 catches while it is started. Update tracks idle time to play a tutor
 * voice and ends the game when the IsEnd player pref is set. EndGame stops spawning, records the
 * level win and logs the session minutes to AppMetrica.
 */
using System.Collections.Generic;
using Zenject;
using UnityEngine;
using Analytics;

namespace Games.Apple
{
    public class AppleGameController : BaseGameController<AppleGameController> {
        private const int FruitToCatchCount = 15;
        public const float FruitShowTime = 2f;
        public const float FruitMoveTime = 3f;
        public const float FruitSpawnTime = 3f;

        [Inject] private readonly PopupManager _popupManager;
        [Inject] private readonly SoundManager _soundManager;
        
        [SerializeField]
        private tk2dCamera sceneCamera;
        
        public AppleCharacter Character => character;
        public tk2dCamera SceneCamera => sceneCamera;

        [SerializeField]
        private tk2dUIProgressBar counterProgressBar;
        
        [SerializeField]
        private TMPro.TextMeshPro counterVisualizer;
        
        [SerializeField]
        private ParticleSystem particles;
        
        [SerializeField]
        private AppleCharacter character;
        
        [SerializeField]
        private AppleSpawner spawner;
        
        private int fruitCount = 0;
        
        private float _curIdleTime;
        
        private float _idleTime = 10f;
        
        private bool _isFirst = true;
        
        private string _lastVoiceMessage = "v_d_berries_rightTap2";
        
        private List<string> _startVoices = new List<string> { "v_d_acornesStart1", "v_d_acornes_rightTap3" };

        private List<string> _rightActionVoice = new List<string> {"v_d_berries_rightTap2", "v_d_acornes_rightTap2", "v_d_batterflies_rightTap1"};
        
        /// <summary>
        /// Event names number the level as 5 plus the Picnic win count, e.g. start_L_7 after two
        /// wins.
        /// </summary>
        protected override string StartGameEventName => $"start_L_{5 + Picnic.PicnicController.WinLevelsCount}";
        protected override string EndGameEventName => $"Time_to_finish_L_{5 + Picnic.PicnicController.WinLevelsCount}";
        
        [Inject] private readonly IDebugService _debugService;

        public void ThreeClick(AppleThreePosition threePosition)
        {
            character.Rotate(threePosition);
        }
        
        protected override void Start()
        {
            // The prefs key for the first-solution flag is the level name path passed through
            // EncryptToBase64, and the flag defaults to true.
            FirstSolution = new SerializedPrefsBool(
                ($"Level.{LevelId.GameApple.ToString()}.FirstSolution").EncryptToBase64(), true);
            // Shows 15 remaining and an empty progress bar as soon as the scene starts.
            RefreshProgressPanel();
            base.Start();
        }

        protected override void StartGame()
        {
            base.StartGame();
            spawner.StartSpawn();
            StartAppleVoice();
        }

        private void StartAppleVoice()
        {
            // Idle voices stay off until the start voice finishes; its completion callback
            // re-enables them.
            idleSoundsAvailble = false;
            _debugService.Log("START VOICE", Color.magenta);
            _soundManager.PlayVoice(_startVoices.GetRandomItem(), "Voice", () =>
            {
                if (FirstSolution.Value)
                {
                    PlayTutorialSound();
                }

                idleSoundsAvailble = true;
            });
        }

        protected override void EndGame()
        {
            spawner.StopSpawn();
            Picnic.PicnicController.WinLevel(LevelId.GameApple);
            // Session minutes are rounded up, so 61 seconds gives 2.
            float sessionTimeMin =
                Mathf.Ceil((_appTimeCounterService.CurrentSessionTimer - _startGameTime) / 60f);
            string analyticSessionTime =
                AnalyticsBaseEventsSender.PeriodDatas.Find(obj => obj == sessionTimeMin).ToString();
            AnalyticsController.LogEventToAppMetrica("GAME",
                new List<string> { "Time_to_finish_mini_game_lovlya_v_korzinu", analyticSessionTime });
            base.EndGame();
        }

        public void FruitPickedUp(Vector3 pos)
        {
            _soundManager.PlaySfx("gameCommon_rightAction");
            // Picks a random right-action voice other than the last one, so the same line never
            // plays twice in a row.
            _lastVoiceMessage = _rightActionVoice
                .FindAll(voice => voice != _lastVoiceMessage)
                .GetRandomItem();
            _soundManager.PlayVoice(_lastVoiceMessage);
            particles.transform.position = pos;
            particles.Play(true);
            ++fruitCount;
            RefreshProgressPanel();
            // Catches made after the game has ended still update the counter but cannot trigger
            // EndGame again.
            if (State == BaseGameState.Started)
            {
                if (fruitCount >= FruitToCatchCount)
                {
                    EndGame();
                }
            }
        }
        
        private void RefreshProgressPanel()
        {
            // Float division moves the bar in steps of 1/15; e.g. 6 catches give a value of 0.4
            // and the text 9.
            counterProgressBar.Value = fruitCount / (float) FruitToCatchCount;
            counterVisualizer.text = (FruitToCatchCount - fruitCount).ToString();
        }

        protected override void PlayTutorialSound()
        {
        }

        private void PlayTutorSound()
        {
            if (State == BaseGameState.Started)
            {
                _soundManager.PlayVoice("v_d_tutor_acornes_tapToStart");
            }
        }

        protected override void Update()
        {
            // Idle time resets while a UI item is pressed, while a popup is open, or while idle
            // voices are disabled.
            if ((Input.touchCount > 0 || Input.GetMouseButton(0)) && tk2dUIManager.Instance.PressedUIItem ||
                _popupManager.IsAnyPopupsOpened || !idleSoundsAvailble)
                _curIdleTime = 0;
            else
            {
                _curIdleTime += Time.deltaTime;
                // After 10 s of idle the timer resets. The first expiry is skipped, and later ones
                // play the tutor voice if the game is started.
                if (_curIdleTime > _idleTime)
                {
                    _curIdleTime = 0;
                    if (!_popupManager.IsAnyPopupsOpened)
                    {
                        if (_isFirst)
                        {
                            _isFirst = false;
                        }
                        else
                        {
                            PlayTutorSound();
                        }
                    }
                }
            }
            
            // Polls the flag set by EndButton and clears it first, so EndGame runs once per press.
            if (PlayerPrefs.GetInt("IsEnd") == 1)
            {
                PlayerPrefs.SetInt("IsEnd", 0);
                EndGame();
            }
        }
    }
}
