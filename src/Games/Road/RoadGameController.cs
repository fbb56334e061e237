/*
 * Runs the road scene. On entry it may unlock one random locked product and show its popup, then
 * offers at most one rate or push prompt. It then lays out the scene depending on whether the
 * basement game is complete: either a pulsing bubble with a waving mama, or the basement products
 * already sitting in the basket. A bubble tap moves the basket to the car and pans the camera to
 * the characters. Picking a character seats them in the car, and the car then drives from one
 * unfixed obstacle to the next. Each ObstacleFixed call chooses the next leg, and the last leg
 * ends the game at the finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using DG.Tweening;
using Feedback;
using PushNotifications;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Games.Road
{
    public class RoadGameController : BaseGameController<RoadGameController>
    {
        [Inject] private readonly PopupManager _popupManager;
        [Inject] private readonly SoundManager _soundManager;
        [Inject] private readonly IPushRequestChecker _pushRequestChecker;
        [Inject] private readonly IFeedbackRequestChecker _feedbackRequestChecker;

        /// <summary>
        /// Indexed in step with GameController.ProductsFromBasement: product i is placed under
        /// pivot i, so there must be at least as many pivots as basement products.
        /// </summary>
        [SerializeField] private List<Transform> basketPivots;
        /// <summary>
        /// Waypoints for the basket's path to the car; when the path completes, the basket is
        /// reparented to the last one.
        /// </summary>
        [SerializeField] private List<Transform> basketPathToCar;
        /// <summary>
        /// Looked up by ProductID for each basement product, so each ID that can come from the
        /// basement needs a prefab here.
        /// </summary>
        [SerializeField] private List<GameProduct> productPrefabs;

        [SerializeField] private List<RoadCharacter> characters;
        /// <summary>
        /// Matched to a RoadCharacter by its Character value; only the match for the chosen
        /// character is shown.
        /// </summary>
        [SerializeField] private List<RoadCharacterInCar> charactersInCar;
        [SerializeField] private RoadMama mama;
        [SerializeField] private List<tk2dSprite> _fatherAndPumpSprites;
        [SerializeField] private RoadCharacterInCar motherOfCatsInCar;
        [SerializeField] private RoadCharacterInCar motherOfCatsNearDoor;

        [SerializeField] private RoadGenerator roadGenerator;

        [SerializeField] private Transform basket;
        [SerializeField] private Transform car;
        [SerializeField] private Transform charactersParent;
        [SerializeField] private Transform basementBubble;
        /// <summary>
        /// Holds the idle pulse tween while it runs; non-null means the first press should turn it
        /// into a mega pulse, after which PulseBasementButton sets it again.
        /// </summary>
        private Tweener basementBubbleTweener;

        [SerializeField] private Animator carAnimator;
        [SerializeField] private Transform cameraTR;
        [SerializeField] private Transform charactersCameraPivot;
        [SerializeField] private Transform carCameraPivot;

        [SerializeField] private Transform doorPointToHidePopup;

        public RoadGenerator RoadGenerator => roadGenerator;
        public Transform DoorPointToHidePopup => doorPointToHidePopup;

        [SerializeField] RoadQuestLanding _roadQuest;
        /// <summary>
        /// Handle of the endless waving coroutine, started once characters become selectable and
        /// stopped in SelectCharacter.
        /// </summary>
        Coroutine routine;
        /// <summary>
        /// Shared by MoveToObstacle and MoveToFinish; starting a new leg kills a still-playing one
        /// without jumping it to its end.
        /// </summary>
        Tweener carTweener;
        /// <summary>
        /// Set once a character is chosen, which mutes the choose-character tutorial voice.
        /// </summary>
        bool selectCharacterComplete;



        List<string> _startBasementVoice = new List<string>
        {
            "v_d_mainmenu_start1",
            "v_d_mainmenu_start2",            
        };

        /// <summary>
        /// One of these is picked at random when the camera reaches the characters.
        /// </summary>
        List<string> _chooseCharacter = new List<string>
        {
            "v_d_chooseChar1",
            "v_d_chooseChar2",
        };

        /// <summary>
        /// Yields "finish_2_GameRoad", since the enum member's name is inserted after the prefix.
        /// </summary>
        protected override string EndGameEventName => string.Format("finish_2_{0}", LevelId.GameRoad.ToString());

        /// <summary>
        /// Subscribed to the same OnPopupClose event as OnPopupClose; after a parent-control, push
        /// or rate popup closes, StartBasementVoice runs half a second later.
        /// </summary>
        void OnPopupDispose(PopupId popupID)
        {
            if (popupID == PopupId.ParentControl || popupID == PopupId.PushRequest || popupID == PopupId.Rate)
            {
                Invoke(nameof(StartBasementVoice), 0.5f);
            }
        }

        /// <summary>
        /// Invoke with zero delay runs CheckFeedbackAndRate outside the close callback rather than
        /// inline, so a new popup is not opened from within the close handler.
        /// </summary>
        void OnPopupClose(PopupId popupID)
        {
            if (popupID == PopupId.UnlockProduct)
            {
                Invoke(nameof(CheckFeedbackAndRate), 0);
            }
        }

        /// <summary>
        /// Both handlers are removed again in OnDisable, so a disabled controller stops reacting to
        /// popup closes.
        /// </summary>
        protected override void OnEnable()
        {
            _popupManager.OnPopupClose += OnPopupClose;
            _popupManager.OnPopupClose += OnPopupDispose;
            base.OnEnable();
        }
        protected override void OnDisable()
        {
            _popupManager.OnPopupClose -= OnPopupClose;
            _popupManager.OnPopupClose -= OnPopupDispose;
            base.OnDisable();
        }

        /// <summary>
        /// Shows at most one prompt per call, preferring rate over push. Before showing it, the
        /// current CompletedGameCycles is copied into the matching LastCall value. Closing either
        /// prompt later reaches OnPopupDispose.
        /// </summary>
        private void CheckFeedbackAndRate()
        {
            if (_feedbackRequestChecker.CheckFeedbackRequest())
            {
                GameController.LastCallVoteCompletedGameCycles.Value = GameController.CompletedGameCycles.Value;
                _popupManager.ShowPopup(PopupId.Rate);
            }
            else if (_pushRequestChecker.CheckPushRequest())
            {
                GameController.LastCallPushCompletedGameCycles.Value = GameController.CompletedGameCycles.Value;
                _popupManager.ShowPopup(PopupId.PushRequest);
            }
            else
            {
                if (!GameController.BasementGameComplete)
                {
                    StartBasementVoice();
                }
            }
        }

        /// <summary>
        /// Only blocks choosing; unlike RestrictSelectCharacter it leaves dragging and colliders as
        /// they are.
        /// </summary>
        public void RestrictClickCharacters()
        {
            characters.ForEach(characterInList =>
            {
                characterInList.ChooseEnabled = false;
            });
        }

        /// <summary>
        /// Order: the reward and prompt flow runs first, then the layout for basement state, and
        /// base.Init last.
        /// </summary>
        protected override void Init()
        {
            // The preference key is the level-specific string passed through EncryptToBase64.
            FirstSolution = new SerializedPrefsBool($"Level.{LevelId.GameRoad.ToString()}.FirstSolution".EncryptToBase64());

            routine = null;
            PopupWin.LevelToReturn = LevelId.Picnic;

            Picnic.PicnicController.ResetProgress();
            _fatherAndPumpSprites.ForEach(obj => obj.SetAlpha(0));

            // UnlockNewProduct is a one-shot flag, cleared here so a later Init does not unlock
            // again.
            if (GameController.UnlockNewProduct)
            {
                AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { "finish_L_9" });

                GameController.UnlockNewProduct = false;
                var lockedProducts = ProductConfig.Config.FindAll(product => product.IsUnlocked == false);

                if (!lockedProducts.IsNullOrEmpty())
                {
                    // Ordering by a random key and taking the first picks one locked product at
                    // random: with three locked products, each gets a key in [0,1) and the
                    // smallest key wins.
                    var unlockedProduct = lockedProducts.OrderBy(product => Random.Range(0f, 1f)).First();
                    Debug.LogFormat("<color=green>{0} is unlocked</color>", unlockedProduct.Product.ToString());
                    unlockedProduct.IsUnlocked = true;
                    PopupUnlockProduct.UnlockedProduct = unlockedProduct.Product;
                    _soundManager.PlaySfx(SoundKeys.gameCommon_gratsShort);
                    // When this popup closes, OnPopupClose runs CheckFeedbackAndRate, so the
                    // prompts follow the unlock rather than competing with it.
                    _popupManager.ShowPopup(PopupId.UnlockProduct);
                }
                else
                {
                    CheckFeedbackAndRate();
                }
            }
            else
            {
                CheckFeedbackAndRate();
            }

            // Basement not finished: characters stay hidden and the bubble pulses until tapped.
            if (!GameController.BasementGameComplete)
            {
                motherOfCatsNearDoor.ShowImmediate();

                mama.WaveHandStart();
                basementBubble.gameObject.SetActive(true);
                charactersParent.gameObject.SetActive(false);

                PulseBasementButton();
            }
            else
            {
                // Each basement product is instantiated under the pivot with the same index, reset
                // to the pivot's origin at unit scale, activated if the prefab was inactive, and
                // locked against dragging.
                for (var i = 0; i < GameController.ProductsFromBasement.Count; i++)
                {
                    var instantiatedProduct = Instantiate(
                        productPrefabs.Find(productPrefab => productPrefab.ProductID == GameController.ProductsFromBasement[i])
                    );
                    var productTransform = instantiatedProduct.transform;
                    productTransform.SetParent(basketPivots[i]);
                    productTransform.localPosition = Vector3.zero;
                    productTransform.localScale = Vector3.one;
                    if (!productTransform.gameObject.activeSelf)
                    {
                        productTransform.gameObject.SetActive(true);
                    }
                    instantiatedProduct.DragEnabled = false;
                }
                motherOfCatsNearDoor.gameObject.SetActive(true);
                motherOfCatsNearDoor.Show(0);

                basementBubble.gameObject.SetActive(false);
            }
            base.Init();
        }



        /// <summary>
        /// Entry for the basement bubble: hides it and starts the basket and camera sequence with
        /// idle sounds off.
        /// </summary>
        public void LetsPriventFrend()
        {
            basementBubble.gameObject.SetActive(false);
            idleSoundsAvailble = false;
            MotherOfCatsAndBasketAnimation();
        }
        /// <summary>
        /// In this class it only turns idle sounds off.
        /// </summary>
        void StartBasementVoice()
        {
            idleSoundsAvailble = false;
        }

        /// <summary>
        /// Timing: the basket path starts at 0.5 s and lasts 1 s, while the camera starts at 2.5 s
        /// and lasts 2 s, so characters become selectable about 4.5 s after the tap. On arrival the
        /// basket stays attached to the last waypoint, and the mother is swapped from the door to
        /// the car.
        /// </summary>
        void MotherOfCatsAndBasketAnimation()
        {
            idleSoundsAvailble = false;
            motherOfCatsNearDoor.ShowImmediate();
            basket.DOPath(basketPathToCar.Select(point => point.position).ToArray(), 1f, PathType.Linear, PathMode.Full3D, 10)
                .SetEase(Ease.OutCubic).SetDelay(0.5f).OnComplete(() =>
                {
                    basket.SetParent(basketPathToCar.Last());
                    motherOfCatsNearDoor.Hide(0);
                    motherOfCatsInCar.Show(0.25f);
                }
            );
            // On arrival, the start time is reset so SelectCharacter measures level-2 time from
            // here; characters are enabled, waving begins and a random choose voice plays.
            cameraTR.DOMove(charactersCameraPivot.position, 2f, false).SetEase(Ease.InOutCubic).SetDelay(2.5f)
                .OnComplete(() => {

                    AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { "start_L_2" });
                    _startGameTime = _appTimeCounterService.CurrentSessionTimer;

                    idleSoundsAvailble = true;
                    characters.ForEach(character => {
                        character.ChooseEnabled = true;
                    });
                    CharacterConfig.ManualUpdate();
                    routine = StartCoroutine(CharactersWavingHands());
                    _soundManager.PlayVoice(_chooseCharacter.GetRandomItem(), "Voice", () => {
                        idleSoundsAvailble = true;
                    });
                });
        }

        /// <summary>
        /// Loops forever, restarting the chosen character's wave every 4 seconds; it ends only
        /// through StopCoroutine in SelectCharacter.
        /// </summary>
        IEnumerator CharactersWavingHands()
        {
            var characterNameForWavingHands = GameController.CharacterForWavingHands;
            var characterForWavingHands = characters.Find(character => character.Character == characterNameForWavingHands);
            while (true)
            {
                characterForWavingHands.WaveHandStart();
                yield return new WaitForSeconds(4);
            }
        }

        /// <summary>
        /// Drags are interrupted before being disabled so no character is left mid-drag, and
        /// disabling colliders blocks further input.
        /// </summary>
        public void RestrictSelectCharacter()
        {
            characters.ForEach(characterInList =>
            {
                characterInList.InterruptDrag();
                characterInList.DragEnabled = false;
                characterInList.ChooseEnabled = false;
                characterInList.Collider.enabled = false;
            });
        }

        /// <summary>
        /// Minutes are rounded up, so 90 s gives 1.5 and then 2; the Time_to_finish_L_2 event is
        /// sent only if 2 is in PeriodDatas.
        /// </summary>
        public void SelectCharacter(RoadCharacter character)
        {
            float sessionTimeMin = Mathf.Ceil((_appTimeCounterService.CurrentSessionTimer - _startGameTime) / 60f);
            string sessionTimeString = AnalyticsBaseEventsSender.PeriodDatas.Where(obj => obj == sessionTimeMin).Select(obj => obj.ToString()).FirstOrDefault();

            if (sessionTimeString != null)
            {
                AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { "Time_to_finish_L_2", sessionTimeString });
            }

            // Stops the waving loop, cancels any wave in progress and locks every character, the
            // same way RestrictSelectCharacter does.
            selectCharacterComplete = true;
            StopCoroutine(routine);
            characters.ForEach(characterInList => {
                characterInList.WaveHandBreak();
            });
            characters.ForEach(characterInList =>
            {
                characterInList.InterruptDrag();
                characterInList.DragEnabled = false;
                characterInList.ChooseEnabled = false;
                characterInList.Collider.enabled = false;
            });
            // The camera waits 1 s, moves to the car over 1 s, then restarts the timer for level 3
            // and drives to the first obstacle.
            var characterInCar = charactersInCar.Find(
                characterInCar => characterInCar.Character == character.Character
            );
            characterInCar.gameObject.SetActive(true);
            characterInCar.Show(0.25f);
            cameraTR.DOMove(carCameraPivot.position, 1f, false).SetEase(Ease.InOutCubic).SetDelay(1f).OnStart(() => {
                _soundManager.PlaySfx(SoundKeys.gameRoad_carMove);
            }).OnComplete(() => {

                AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { "start_L_3" });
                _startGameTime = _appTimeCounterService.CurrentSessionTimer;

                MoveToObstacle();
            });

            _soundManager.PlaySfx(SoundKeys.gameRoad_carCharacterStart);
        }

        /// <summary>
        /// The car is parented to the camera, so tweening the camera's x moves both over 3 s to the
        /// first unfixed obstacle's pivot. First needs at least one unfixed obstacle, which
        /// ObstacleFixed checks with Any before calling.
        /// </summary>
        void MoveToObstacle()
        {
            if (carTweener != null && carTweener.IsPlaying())
            {
                carTweener.Kill(false);
            }

            car.SetParent(cameraTR);
            var nextObstacle = roadGenerator.GeneratedObstacles.First(obstacle => obstacle.Fixed == false);
            var nextObstacleCameraPivot = nextObstacle.ObstacleCameraPivot;

            _soundManager.PlaySfx(SoundKeys.gameRoad_carMove);

            bool isNeedCarStopping = true;

            carTweener = DOTween.To(() => cameraTR.position.x,
                (newValue) => {
                    // The animator speed follows the per-step x change times 10; a step of 0.05
                    // units gives 0.5. The change is taken before the position is updated.
                    carAnimator.SetFloat("Multiplier", (newValue - cameraTR.position.x) * 10);
                    cameraTR.position = new Vector3(newValue, cameraTR.position.y, cameraTR.position.z);
                },
                nextObstacleCameraPivot.position.x,
                3
            )
            .SetEase(Ease.InOutQuad)
            .OnUpdate(() =>
            {
                // Within 2 units of the target, the move sound fades out over 0.5 s; the flag
                // makes this happen once per leg.
                if (isNeedCarStopping)
                {
                    if (Mathf.Abs(nextObstacleCameraPivot.position.x - cameraTR.position.x) < 2)
                    {
                        _soundManager.StopSound(SoundKeyType.key, SoundKeys.gameRoad_carMove, 0.5f);
                        isNeedCarStopping = false;
                    }
                }
            })
            .OnComplete(() =>
            {
                // Marks the obstacle as reached and stops the wheel animation.
                nextObstacle.CarArrivedNearby = true;
                carAnimator.SetFloat("Multiplier", 0);
                _soundManager.PlaySfx(SoundKeys.gameRoad_carStop);

            });
        }

        /// <summary>
        /// Targets 5 units past the finish point, so the car rolls through the finish; the move
        /// sound fades once the camera is within 2 units of the finish point itself.
        /// </summary>
        void MoveToFinish()
        {
            
            if (carTweener != null && carTweener.IsPlaying())
            {
                Debug.Log("cartweener kill");
                carTweener.Kill(false);
            }

            _soundManager.PlaySfx(SoundKeys.gameRoad_carMove);

            bool isNeedCarStopping = true;

            carTweener = DOTween.To(() => cameraTR.position.x,
                (newValue) => {
                    carAnimator.SetFloat("Multiplier", (newValue - cameraTR.position.x) * 10);
                    cameraTR.position = new Vector3(newValue, cameraTR.position.y, cameraTR.position.z);
                },
                roadGenerator.FinishPoint.x + 5,
                3
            )
            .SetEase(Ease.InOutQuad)
            .OnUpdate(() =>
            {
                if (isNeedCarStopping)
                {
                    if (Mathf.Abs(roadGenerator.FinishPoint.x - cameraTR.position.x) < 2)
                    {
                        _soundManager.StopSound(SoundKeyType.key, SoundKeys.gameRoad_carMove, 0.5f);
                        isNeedCarStopping = false;
                    }
                }
            })
            .OnComplete(() =>
            {
                // Level-3 time, rounded up to whole minutes and looked up in PeriodDatas before
                // being logged.
                float sessionTimeMin = Mathf.Ceil((_appTimeCounterService.CurrentSessionTimer - _startGameTime)/60f);


                string sessionTimeString = AnalyticsBaseEventsSender.PeriodDatas.Find(obj => obj == sessionTimeMin).ToString();

                AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { "Time_to_finish_L_3", sessionTimeString });

                carAnimator.SetFloat("Multiplier", 0);
                // EndGame runs only while the state is still Started.
                if (State == BaseGameState.Started)
                {
                    EndGame();
                }
            });
        }

        /// <summary>
        /// Called per fixed obstacle: drives to the next unfixed one, or to the finish once none
        /// remain.
        /// </summary>
        public void ObstacleFixed()
        {
            if (roadGenerator.GeneratedObstacles.Any(obstacle => obstacle.Fixed == false))
            {
                MoveToObstacle();
            }
            else
            {
                MoveToFinish();
            }
        }

        /// <summary>
        /// Scales to 1.1 and back (two yoyo loops, 1 s total), then calls itself on completion, so
        /// the pulse repeats until Update kills the stored tween.
        /// </summary>
        private void PulseBasementButton()
        {
            basementBubbleTweener = basementBubble
                .DOScale(Vector3.one*1.1f, 0.5f)
                .SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo)
                .OnComplete(PulseBasementButton);
        }

        /// <summary>
        /// The grow time depends on the current scale: at 1.0 it is 0.5/(0.3/0.3)*0.5 = 0.25 s, and
        /// at 1.1 it is 0.5/(0.2/0.3)*0.5 ≈ 0.375 s. It then shrinks to 1 over 0.5 s and resumes
        /// the idle pulse.
        /// </summary>
        private void MegaPulseBasementButton()
        {
            basementBubble
                .DOScale(Vector3.one*1.3f, 0.5f/((1.3f - basementBubble.localScale.x) / 0.3f)*0.5f)
                .SetEase(Ease.InOutSine)
                .OnComplete(() =>
                {
                    basementBubble
                        .DOScale(Vector3.one, 0.5f)
                        .SetEase(Ease.InOutSine)
                        .OnComplete(PulseBasementButton);
                });
        }

        /// <summary>
        /// A press on a tk2d UI item on layer 5 or 30, or any touch or mouse click when no UI item
        /// is pressed, turns a running idle pulse into one mega pulse. Clearing the tween field
        /// prevents repeats until the idle pulse restarts.
        /// </summary>
        protected override void Update()
        {
            var pressedUIItem = tk2dUIManager.Instance.PressedUIItem;
            if (pressedUIItem)
            {
                if (pressedUIItem.gameObject.layer == 5 ||
                    pressedUIItem.gameObject.layer == 30)
                {
                    if (basementBubbleTweener != null)
                    {
                        basementBubbleTweener.Kill(false);
                        basementBubbleTweener = null;
                        MegaPulseBasementButton();
                    }
                }
            }
            else if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
            {
                if (basementBubbleTweener != null)
                {
                    basementBubbleTweener.Kill(false);
                    basementBubbleTweener = null;
                    MegaPulseBasementButton();
                }
            }
        }

        /// <summary>
        /// The two voices exclude each other: tap-to-start before the basement game is done,
        /// choose-character afterwards, but only while no character is chosen and the street cat
        /// stack is empty.
        /// </summary>
        protected override void PlayTutorialSound()
        {
            Debug.Log("tutorial sound");
            if (GameController.BasementGameComplete && !selectCharacterComplete && _roadQuest._catsInStreetStack.Count == 0)
            {
                _soundManager.PlayVoice(VoiceKeys.v_d_chooseChar1);
            }
            if(!GameController.BasementGameComplete)
            {
                _soundManager.PlayVoice(VoiceKeys.v_d_tutor_basementutor_tapToStart);
            }
        }
    }
}
