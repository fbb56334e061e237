/*
 * Generic base for mini-game controllers. OnEnable publishes the subclass as the static Instance,
 * and Start runs Init, may show an interstitial ad, then StartGame logs a start event and may play
 * the tutorial sound. Update plays the tutorial sound again after 10 s with no reset. EndGame
 * marks the game ended, blocks level changes through a PlayerPrefs flag, plays the win sounds,
 * shows the win popup after 2 s and logs the end event with the session length in minutes.
 */
using System.Collections.Generic;
using UnityEngine;
using Analytics;
using Advertisment;
using Common.ContentService;
using Zenject;

namespace Games
{
    public class BaseGameController<T> : MonoBehaviour where T : Component
    {
        /// <summary>
        /// Set through "this as T" in OnEnable and cleared in OnDisable, so it is null while no
        /// controller is enabled.
        /// </summary>
        public static T Instance;
        [System.NonSerialized]
        [HideInInspector]
        public BaseGameState State;
        [SerializeField]
        private BGMusicController _bgMusicController;
        [Inject]
        private readonly IAdsService _adService;
        [Inject]
        private readonly IContentService _contentService;
        [Inject]
        private readonly PopupManager _popupManager;
        [Inject]
        private readonly SoundManager _soundManager;

        [Inject]
        protected readonly AppTimeCounterService _appTimeCounterService;

        private float idleTime = 10;
        private float curIdleTime;

        protected bool idleSoundsAvailble = true;
        /// <summary>
        /// Subclasses must create FirstSolution before Start, because PlayStartSound and EndGame
        /// read and write its Value.
        /// </summary>
        protected SerializedPrefsBool FirstSolution;

        protected float _startGameTime;

        protected List<string> PopupWinVoice = new List<string> { "v_d_popupWin_grats1", "v_d_popupWin_grats2", "v_d_popupWin_grats3" };

        protected virtual string StartGameEventName => string.Empty;
        protected virtual string EndGameEventName => string.Empty;

        protected virtual void OnEnable()
        {
            Instance = this as T;
        }

        protected virtual void OnDisable()
        {
            Instance = null;
        }

        protected virtual void Start()
        {
            Init();

            // IsNeedAdsOnLoad is cleared before the ad is shown, so it shows once per request;
            // premium builds leave the flag set.
            if (_adService.IsNeedAdsOnLoad)
            {
                if (_contentService.BuildType != BuildType.Premium)
                {
                    _adService.IsNeedAdsOnLoad = false;
                    _adService.ShowInterstitialRewardAd();
                }
            }

            StartGame();
        }

        protected virtual void StartGame()
        {
            State = BaseGameState.Started;

            var startEventName = StartGameEventName;
            _startGameTime = _appTimeCounterService.CurrentSessionTimer;

            if (!string.IsNullOrEmpty(startEventName))
            {
                AnalyticsController.LogEventToAppMetrica(
                    "GAME",
                    new List<string>
                    {
                        startEventName
                    });
            }

            PlayStartSound();
        }

        protected virtual void PlayStartSound()
        {
            if (FirstSolution.Value && idleSoundsAvailble && !_popupManager.IsAnyPopupsOpened)
            {
                PlayTutorialSound();
            }
        }

        protected virtual void Init() { }

        protected virtual void EndGame()
        {
            // The flag stays 1 until UnLockChangelevel runs 0.5 s after the popup, which is about
            // 2.5 s after EndGame.
            PlayerPrefs.SetInt("isNOTchangeLevel", 1);
            
            Debug.Log("<color=green>win</color>");
            FirstSolution.Value = false;
            State = BaseGameState.Ended;

            Invoke(nameof(ShowWinPopup), 2f);
            PlayWinStartSounds();

            var endGameEventName = EndGameEventName;
            if (string.IsNullOrEmpty(endGameEventName))
            {
                return;
            }

            // Elapsed session seconds are rounded up to whole minutes: 75 s gives Ceil(1.25) = 2.
            var sessionTimeMin = Mathf.Ceil((_appTimeCounterService.CurrentSessionTimer - _startGameTime) / 60f);

            var periodData = AnalyticsBaseEventsSender.PeriodDatas.Find(obj => obj == sessionTimeMin).ToString();

            AnalyticsController.LogEventToAppMetrica(
                "GAME",
                new List<string>
                {
                    endGameEventName,
                    periodData
                });
        }

        protected virtual void ShowWinPopup()
        {
            _popupManager.ShowPopup(PopupId.MiniGameWin);
            Invoke(nameof(UnLockChangelevel),0.5f);
        }

        private void UnLockChangelevel()
        {
            PlayerPrefs.SetInt("isNOTchangeLevel", 0);
        }

        private void PlayWinStartSounds()
        {
            _soundManager.StopSound(SoundKeyType.tag, "music");
            // Music tagged "music" stops so the win jingle plays alone; BGMusicController restarts
            // the background music when the jingle ends.
            _soundManager.PlaySfx("popupWin_show", onCompleted: () => _bgMusicController.PlayBgMusic());
            _soundManager.PlayVoice(PopupWinVoice.GetRandomItem(), "Voice");
        }

        protected virtual void PlayTutorialSound()
        { }

        protected virtual void Update()
        {
            // && binds tighter than ||, so the timer resets while a UI item is pressed by touch or
            // mouse, while any popup is open, or while idle sounds are off.
            if ((Input.touchCount > 0 || Input.GetMouseButton(0)) && tk2dUIManager.Instance.PressedUIItem || _popupManager.IsAnyPopupsOpened || !idleSoundsAvailble)
            {
                curIdleTime = 0;
            }
            else
            {
                curIdleTime += Time.deltaTime;
                // Every 10 s of uninterrupted idling plays the tutorial sound once, and the count
                // then starts over.
                if (curIdleTime > idleTime)
                {
                    curIdleTime = 0;
                    if (!_popupManager.IsAnyPopupsOpened)
                    {
                        PlayTutorialSound();
                    }
                }
            }
        }
    }
}
