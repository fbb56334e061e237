/*
 * Runs the picnic scene as a chain of phases: guests eat the products brought from the basement,
 * the player wins the brushwood game and then this round's mini-games, cooked products go onto the
 * plaid, the cats eat, and the game ends. Progress lives in static flags and lists, so it outlives
 * each controller instance. ChangePicnicState reads the flags in a fixed order and sets up the
 * first unfinished phase. EatProduct, AddProductToPlaid and the EndCatsEating coroutine each set a
 * flag and call it again, while won games reach winLevels through WinLevel. EndGame calls
 * ResetProgress, so the next run begins at the first phase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using DG.Tweening;
using Games.Basement;
using Games.Brushwood;
using Games.Road;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Random = UnityEngine.Random;

namespace Games.Picnic
{
    public class PicnicController : BaseGameController<PicnicController>
    {
        [Inject]
        private readonly AppTimeCounterService _timeCounterService;

        [Inject]
        private readonly PopupManager _popupManager;

        [Inject]
        private readonly SoundManager _soundManager;

        /// <summary>
        /// Levels for the current round, replaced by a copy of GameController.PlayingLevels each
        /// time the enter phase starts.
        /// </summary>
        private static List<LevelId> levelsToPlay = new List<LevelId>();
        /// <summary>
        /// Filled only through WinLevel and emptied only by ResetProgress; it can hold the same
        /// level twice.
        /// </summary>
        private static List<LevelId> winLevels = new List<LevelId>();
        /// <summary>
        /// Distinct levels whose products reached the plaid; AddProductToPlaid skips any level
        /// already listed.
        /// </summary>
        private static List<LevelId> productsOnPlaid = new List<LevelId>();

        private static bool enterPhaseComplete;
        private static bool gamesPhaseComplete;
        private static bool addProductsToPlaidPhaseComplete;
        private static bool endCatsEatingPhaseComplete;
        /// <summary>
        /// Set once the time-to-finish event for the enter phase is logged, so returning to the
        /// games phase after each mini-game does not log it again.
        /// </summary>
        private static bool _enterPhaseEventSended;
        private static bool _isPhaseStarted;
        /// <summary>
        /// Session timer value taken when the enter phase starts and again when the plaid phase
        /// starts; the analytics events send the whole minutes elapsed since then.
        /// </summary>
        private static float _startPhaseTime;

        [SerializeField]
        private tk2dCamera _sceneCamera;

        [SerializeField]
        private List<PicnicAbstractCharacter> guests;

        [SerializeField]
        private List<PicnicAbstractCharacter> allcharacters;

        [SerializeField]
        private List<Transform> basketPivots;

        [SerializeField]
        private List<Transform> onTableClothProductPivots;

        [SerializeField]
        private List<PicnicProduct> productPrefabs;

        [SerializeField]
        private List<LevelChangerButton> _levelsButtons;

        [SerializeField]
        private List<Transform> _levelButtonsPivots;

        [Inject]
        private List<IPicnicLevelEffectObject> _levelsEffects;

        [Inject]
        private List<IPicnicLevelCookObject> _levelsCookObjects;

        [SerializeField]
        private List<Transform> _plaidPivots;

        [SerializeField]
        private List<PicnicProductFriedOnPlaid> friedOnPlaidProducts;

        [SerializeField]
        private List<ParticleSystem> _fireParticles = new List<ParticleSystem>();

        [SerializeField]
        private List<ParticleSystem> _gratsParticles = new List<ParticleSystem>();

        private List<PicnicProduct> spawnedProducts = new List<PicnicProduct>();

        [SerializeField]
        private Transform car;

        [SerializeField]
        private Transform brushwoodLevelButton;

        [SerializeField]
        private PicnicBasket basket;

        [SerializeField]
        private Transform pot;

        [SerializeField]
        private Transform potFire;

        [SerializeField]
        private Transform _jarWithBatterflies;

        private bool showUnlockProductPopup;
        private string _keyVoice = string.Empty;
        private bool _isBasketTaped;

        public tk2dCamera SceneCamera => _sceneCamera;

        /// <summary>
        /// Acts only on the hide of the mini-game win popup, and only while showUnlockProductPopup
        /// is set.
        /// </summary>
        private void OnPopupClose(PopupId popupID)
        {
            if (showUnlockProductPopup && popupID == PopupId.MiniGameWin)
            {
                // Invoke with zero delay runs ShowPopupUnlockProduct on a later frame, not inside
                // the popup manager's hide event.
                Invoke("ShowPopupUnlockProduct", 0f);
            }
        }

        private void ShowPopupUnlockProduct()
        {
            _popupManager.ShowPopup(PopupId.UnlockProduct);
        }

        protected override void OnEnable()
        {
            _popupManager.OnPopupHide += OnPopupClose;
            // The car is shown only on 16:9 and 2:1 aspect ratios.
            car.gameObject.SetActive(DeviceInfo.DeviceAspectRatio == DeviceAspectRatio.ratio_16x9 || DeviceInfo.DeviceAspectRatio == DeviceAspectRatio.ratio_2x1);
            
            // ResetProgress sets SelectedCharacter back to None, so a new run falls back to Sazhik
            // before the config lookup and before ActivateCharacter picks the guest to show.
            if (GameController.SelectedCharacter == CharacterID.None)
            {
                GameController.SelectedCharacter = CharacterID.Sazhik;
            }
            
            var character = CharacterConfig.Config.Find(conf => conf.Character == GameController.SelectedCharacter);
            character.CloseForAds();

            base.OnEnable();
        }

        protected override void OnDisable()
        {
            // Matches the subscription in OnEnable, so the popup manager stops calling a disabled
            // controller.
            _popupManager.OnPopupHide -= OnPopupClose;
            base.OnDisable();
        }

        protected override void Init()
        {
            idleSoundsAvailble = false;
            // Stored under the encoded level key, with a default of true; while it is true,
            // tutorial voices follow the phase voices.
            FirstSolution = new SerializedPrefsBool($"Level.{LevelId.Picnic.ToString()}.FirstSolution".EncryptToBase64(), true);
            GameController.BasementGameComplete = false;
            // ActivateCharacter must run before ChangePicnicState and the idle call below, because
            // both pick characters by activeSelf.
            ActivateCharacter();
            ChangePicnicState();
            allcharacters.FindAll(character => character.gameObject.activeSelf).ForEach(character => character.StandIdle());
            PopupWinVoice = new List<string> { "v_d_gameEnd1", "v_d_gameEnd2" };
        }

        public static void WinLevel(LevelId levelID)
        {
            // Each game calls this once, as its win ends the game (the Tent in EndGameTent). There
            // is no check for duplicates: every call counts in WinLevelsCount.
            winLevels.Add(levelID);
        }

        public static int WinLevelsCount => winLevels.Count;

        /// <summary>
        /// Checks the phases in order and sets up only the first one not yet complete. A run that
        /// is in progress therefore re-creates its phase each time the scene is entered.
        /// </summary>
        private void ChangePicnicState()
        {
            if (enterPhaseComplete)
            {
                // The games phase is complete only when every level in levelsToPlay is in
                // winLevels. For example, with {Fish, Apple} and winLevels {Fish}, it stays open.
                // An empty levelsToPlay makes TrueForAll return true, so the games phase is passed
                // at once.
                if (levelsToPlay.TrueForAll(level => winLevels.Contains(level)))
                {
                    gamesPhaseComplete = true;
                }
            }

            //############################################## PICNIC PHASE START ON---------------------------------
            if (!enterPhaseComplete)
            {
                // Send event that level started (first time)
                AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { "start_L_4" });
                _startPhaseTime = _timeCounterService.CurrentSessionTimer;
                // end

                levelsToPlay.Clear();
                // A copy: the Clear calls here and in ResetProgress must not empty the round
                // history that GameController keeps in the list it returns.
                levelsToPlay = GameController.PlayingLevels.ToList();
                // Pot, fire and all game buttons start hidden; the buttons are hidden by zero
                // scale, so the later phases can grow them back.
                potFire.gameObject.SetActive(false);
                pot.gameObject.SetActive(false);
                brushwoodLevelButton.localScale = Vector3.zero;
                _levelsButtons.ForEach(levelButton => levelButton.transform.localScale = Vector3.zero);

                // Product i goes to basket pivot i. This needs a basket pivot for each basement
                // product and a prefab for each ProductID.
                for (int i = 0; i < GameController.ProductsFromBasement.Count; i++)
                {
                    var product = Instantiate(productPrefabs.Find(productPrefab => productPrefab.ProductID == GameController.ProductsFromBasement[i]));
                    var trans = product.transform;
                    trans.SetParent(basketPivots[i]);
                    trans.localPosition = Vector3.zero;
                    trans.localScale = Vector3.one;
                    product.picnicCharacters = allcharacters.Select(character => character).ToList();
                    // Colliders stay off until ClickOnBasket lays the products on the cloth.
                    product.Collider.enabled = false;
                    spawnedProducts.Add(product);

                    // The clone becomes the wish of a random active character that has no wish
                    // yet, so each basement product is wanted by one guest. This needs at least as
                    // many such characters as products.
                    var productClone = Instantiate(product);
                    allcharacters.FindAll(character => character.gameObject.activeSelf && character.ProductWish == ProductId.none).ToList().GetRandomItem().SetWishFood(productClone);
                }

                List<string> voicesStartPhase = new List<string> { "v_d_picnicStart1", "v_d_picnicStart2", "v_d_picnicStart3" };

                // Music is ducked to half only when voices are enabled, but the callback restores
                // full volume either way.
                if (_soundManager.GetSoundGroupState(SoundGroup.Voice))
                {
                    _soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 0.5f, 0.1f);
                }

                _soundManager.PlayVoice(voicesStartPhase.GetRandomItem(), callback: () =>
                {
                    _soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 1f, 0.5f);
                    if (FirstSolution.Value)
                    {
                        PlayTutorialSound();
                    }

                    idleSoundsAvailble = true;
                });
            }
            //############################################## PICNIC PHASE START OFF---------------------------------

            //############################################## GAMES PHASE START ON ----------------------------
            else if (!gamesPhaseComplete)
            {
                if (!_enterPhaseEventSended)
                {
                    // Minutes are rounded up: 150 seconds gives 2.5, which becomes 3. The value is
                    // matched exactly in PeriodDatas, and the matched value's text is sent.
                    float sessionTimeMin = Mathf.Ceil((_timeCounterService.CurrentSessionTimer - _startPhaseTime) / 60f);
                    var sessionTimeString = AnalyticsBaseEventsSender.PeriodDatas.Find(period => period == sessionTimeMin).ToString();
                    AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { "Time_to_finish_L_4", sessionTimeString });
                    _enterPhaseEventSended = true;
                }

                // From the games phase on, the basket stays hidden; its products are already
                // eaten.
                basket.gameObject.SetActive(false);

                // Brushwood comes before the other mini-games. Until it is won, only its button
                // appears: it grows to 1.1 after 3.5 seconds and then pulses, while the level
                // buttons stay at zero scale.
                if (!GameController.BrushwoodGameComplete)
                {
                    idleSoundsAvailble = false;
                    potFire.gameObject.SetActive(false);
                    pot.gameObject.SetActive(false);

                    brushwoodLevelButton.DOScale(Vector3.one * 1.1f, 0.5f).SetEase(Ease.OutSine).SetDelay(3.5f).OnComplete(() =>
                    {
                        if (FirstSolution.Value)
                        {
                            PlayTutorialSound();
                        }

                        PulseGameButton(brushwoodLevelButton);
                        idleSoundsAvailble = true;
                    });

                    _levelsButtons.ForEach(levelButton => levelButton.transform.localScale = Vector3.zero);

                    _gratsParticles.ForEach(particles => particles.Play());
                }
                else
                {
                    // Once brushwood is won, the fire and pot show. Every level button is first
                    // hidden and deactivated, and then only the buttons for unwon levels come
                    // back.
                    idleSoundsAvailble = false;
                    _fireParticles.ForEach(particles => particles.Play());
                    potFire.gameObject.SetActive(true);
                    pot.gameObject.SetActive(true);
                    brushwoodLevelButton.localScale = Vector3.zero;

                    _levelsButtons.ForEach(levelButton =>
                    {
                        levelButton.transform.localScale = Vector3.zero;
                        levelButton.gameObject.SetActive(false);
                    });

                    if (winLevels.Contains(LevelId.GameBatterfly))
                    {
                        // The butterfly jar sits one unit above a free plaid pivot chosen by
                        // FindFreeWaypointIndex.
                        _jarWithBatterflies.SetParent(_plaidPivots[FindFreeWaypointIndex()]);
                        _jarWithBatterflies.localPosition = Vector3.up;
                    }

                    // Effects and cook objects appear for the levels already won; the cook objects
                    // become draggable only in the plaid phase.
                    _levelsEffects.FindAll(effect => winLevels.Contains(effect.ID)).ToList().ForEach(effect => effect.SetActive(true));
                    _levelsCookObjects.FindAll(cookObject => winLevels.Contains(cookObject.ID)).ToList().ForEach(cookObject => cookObject.SetActive(true));

                    // Needs a level button for each level in levelsToPlay and at least as many
                    // button pivots as levels.
                    for (int i = 0; i < levelsToPlay.Count; i++)
                    {
                        LevelChangerButton curLevelButton = _levelsButtons.Find(levelButton => levelButton.LevelId == levelsToPlay[i]);
                        Transform pivot;

                        if (i == 2 || i == 1)
                        {
                            if (levelsToPlay[i] == LevelId.GameBatterfly || levelsToPlay[i] == LevelId.GameCaterpillar)
                            {
                                if (pivotNumberHard == -1)
                                {
                                    pivot = _levelButtonsPivots.Find(buttonPivot =>
                                    {
                                        foreach (Transform child in buttonPivot)
                                        {
                                            if (child.gameObject.activeSelf)
                                            {
                                                return false;
                                            }
                                        }

                                        return true;
                                    });
                                    pivotNumberHard = _levelButtonsPivots.FindIndex(buttonPivot => buttonPivot == pivot);
                                }
                            }
                        }

                        // Each button is placed at the pivot whose index matches its level's
                        // position in levelsToPlay.
                        pivot = _levelButtonsPivots[i];

                        // Unwon levels pop in to 1.1 after a random 0–0.6 second delay and then
                        // pulse with no extra delay. Buttons for won levels stay inactive.
                        if (!winLevels.Contains(levelsToPlay[i]))
                        {
                            curLevelButton.transform.SetParent(pivot);
                            curLevelButton.transform.localPosition = Vector3.zero;
                            curLevelButton.gameObject.SetActive(true);

                            curLevelButton.transform.DOScale(Vector3.one * 1.1f, 0.5f).SetEase(Ease.OutSine).SetDelay(Random.Range(0f, 0.6f)).OnComplete(() =>
                            {
                                PulseGameButton(curLevelButton.transform, false);
                            });
                        }
                        else
                        {
                            curLevelButton.gameObject.SetActive(false);
                        }
                    }
                }
            }
            //############################################## GAMES PHASE START OFF ---------------------------

            //############################################## FILL PLAID ON --------------------------
            else if (!addProductsToPlaidPhaseComplete)
            {
                // Send event that level started
                AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { "start_L_9" });
                // The start time is taken again, so Time_to_finish_L_9 measures only the plaid
                // phase and the two phases after it.
                _startPhaseTime = _timeCounterService.CurrentSessionTimer;
                // end

                _levelsEffects.FindAll(effect => winLevels.Contains(effect.ID)).ToList().ForEach(effect => effect.SetActive(true));

                basket.gameObject.SetActive(false);
                brushwoodLevelButton.localScale = Vector3.zero;
                _levelsButtons.ForEach(levelButton => levelButton.transform.localScale = Vector3.zero);

                if (winLevels.Contains(LevelId.GameBatterfly))
                {
                    _jarWithBatterflies.SetParent(_plaidPivots[FindFreeWaypointIndex()]);
                    _jarWithBatterflies.localPosition = Vector3.up;
                }

                _fireParticles.ForEach(particles => particles.Play());
                // Only the cook objects of won levels are shown, and they get colliders and
                // dragging so the player can place them.
                _levelsCookObjects.FindAll(cookObject => winLevels.Contains(cookObject.ID)).ToList().ForEach(cookObject =>
                {
                    cookObject.SetActive(true);
                    cookObject.Collider.enabled = true;
                    cookObject.DragEnabled = true;
                });
                // The tutorial tip and idle sounds wait until the cook-start voice ends.
                _soundManager.PlayVoice("v_d_picnic_cookStart", callback: () =>
                {
                    if (FirstSolution.Value)
                    {
                        PlayTutorialSound();
                    }

                    idleSoundsAvailble = true;
                });
            }
            //############################################## FILL PLAID OFF -------------------------

            //############################################## END CATS EATING ON ------------------------
            else if (!endCatsEatingPhaseComplete)
            {
                // EndCatsEating sets its own flag and calls ChangePicnicState again, which then
                // reaches the end branch.
                StartCoroutine(nameof(EndCatsEating));
            }
            //############################################## END CATS EATING OFF ------------------------

            else if (State == BaseGameState.Started)
            {
                // Send event that level completed
                float sessionTimeMin = Mathf.Ceil((_timeCounterService.CurrentSessionTimer - _startPhaseTime) / 60f);
                var sessionTimeString = AnalyticsBaseEventsSender.PeriodDatas.Find(period => period == sessionTimeMin).ToString();
                AnalyticsController.LogEventToAppMetrica("GAME", new List<string>() { "Time_to_finish_L_9", sessionTimeString });
                // end
                EndGame();
            }
        }

        protected override void EndGame()
        {
            // After the win and unlock popups, play returns to the road level.
            PopupUnlockProduct.LevelToReturn = LevelId.GameRoad;
            PopupWin.LevelToReturn = LevelId.GameRoad;
            var character = CharacterConfig.Config.Find(conf => conf.Character == GameController.SelectedCharacter);
            character.PicnicComplete();
            GameController.LastPlayedCharacter = GameController.SelectedCharacter;

            GameController.UnlockNewProduct = true;

            // ResetProgress runs after the character and cycle counters are updated and before
            // base.EndGame, so the next visit starts a fresh run.
            GameController.CompletedGameCycles.Value++;
            ResetProgress();

            base.EndGame();
        }

        // ------------------------------ INNER GAME --------------------------
        #region INNER GAME

        private void PulseGameButton(Transform button, bool withRandomDelay = true)
        {
            // The button goes from its current scale, 1.1 after the pop-in, down to 1 and back
            // forever, because of the Yoyo loops with a count of -1. The start delay is a random
            // 0–0.6 seconds unless withRandomDelay is false.
            button.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutSine).SetDelay(withRandomDelay ? Random.Range(0f, 0.6f) : 0f).SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// Static, so it works without a controller instance. With all flags false, the next
        /// ChangePicnicState starts the enter phase and takes a new copy of the level list.
        /// SelectedCharacter returns to None, which OnEnable turns into Sazhik.
        /// </summary>
        public static void ResetProgress()
        {
            enterPhaseComplete = false;
            gamesPhaseComplete = false;
            endCatsEatingPhaseComplete = false;
            addProductsToPlaidPhaseComplete = false;

            GameController.BrushwoodGameComplete = false;

            GameController.SelectedCharacter = CharacterID.None;

            productsOnPlaid.Clear();
            levelsToPlay.Clear();
            winLevels.Clear();

            pivotNumberHard = -1;
        }

        /// <summary>
        /// With a fish or mushroom win, the fried plaid products give way to food in the guests'
        /// hands. The guests hold it for one second and then eat for six, about eight seconds in
        /// all. Otherwise they just look happy after one second.
        /// </summary>
        public IEnumerator EndCatsEating()
        {
            yield return new WaitForSeconds(1f);
            _gratsParticles.ForEach(particles => particles.Play());

            if (winLevels.Contains(LevelId.GameFish) || winLevels.Contains(LevelId.GameMushroom))
            {
                friedOnPlaidProducts.ForEach(product => product.Deactivate());
                allcharacters.ForEach(character => character.StandTakeEat());
                // Each character gets winLevels to choose which products appear in its hands.
                allcharacters.ForEach(character => character.ActivatePicnicProductInHands(winLevels));
                yield return new WaitForSeconds(1f);
                allcharacters.ForEach(character => character.DeactivatePicnicProductInHands());
                allcharacters.ForEach(character => character.StandEat());
                yield return new WaitForSeconds(6f);
            }
            else
            {
                allcharacters.ForEach(character => character.StandHappy());
            }

            // Setting the flag before the call is needed: without it, ChangePicnicState would
            // start this coroutine again.
            endCatsEatingPhaseComplete = true;
            ChangePicnicState();
        }

        /// <summary>
        /// All products lose input first, so none can be dragged while they fly out of the basket.
        /// </summary>
        public void ClickOnBasket()
        {
            _isBasketTaped = true;
            List<PicnicProduct> products = spawnedProducts.Select(product => product).ToList();
            products.ForEach(product =>
            {
                product.Collider.enabled = false;
                product.DragEnabled = false;
            });

            while (products.Count > 0)
            {
                // RemoveRandomItem takes each cloth pivot out of the list, so no two products
                // share a pivot. This needs at least as many cloth pivots as spawned products, and
                // the used pivots stay removed for this instance.
                PicnicProduct product = products.RemoveRandomItem();
                Transform pivot = onTableClothProductPivots.RemoveRandomItem();

                product.transform.SetParent(pivot);

                // After reparenting, the path starts at the product's current local position,
                // rises half a unit and ends on the pivot.
                Vector3[] waypoints =
                {
                    product.transform.localPosition,
                    product.transform.localPosition + new Vector3(0, 0.5f, 0),
                    Vector3.zero
                };
                var randomDelay = Random.Range(0f, 0.5f);

                // Dragging and the collider come back only when the path ends, and the landing
                // point is recorded as the product's origin then.
                product.transform.DOLocalPath(waypoints, 0.25f, PathType.CatmullRom, PathMode.Ignore).SetDelay(randomDelay).OnComplete(() =>
                {
                    product.DragEnabled = true;
                    product.Collider.enabled = true;
                    product.RememberOriginPos();
                });

                // The scaling uses the same random delay as the path, so the product shrinks to
                // 0.8 during the move.
                product.transform.DOScale(Vector3.one * 0.8f, 0.25f).SetDelay(randomDelay);
            }

            basket.Hide(0.75f);
            // BasketHideComplete runs one second later, after the 0.75-second basket hide.
            Invoke("BasketHideComplete", 1f);
        }

        public void BasketHideComplete()
        {
            // The food bubbles show the wishes assigned in the enter phase.
            allcharacters.FindAll(character => character.gameObject.activeSelf).ForEach(character => character.ShowFoodBubble());

            if (FirstSolution.Value)
            {
                PlayTutorialSound();
            }

            idleSoundsAvailble = true;
        }

        public void AddProductToPlaid(LevelId product)
        {
            if (productsOnPlaid.Contains(product))
            {
                return;
            }

            productsOnPlaid.Add(product);

            // The plaid phase is complete when every level in levelsToPlay is either on the plaid
            // or one of Butterfly, Caterpillar, Apple and Tent, which need nothing on the plaid.
            // For example, with {Fish, Apple, Tent}, adding Fish completes it.
            if (levelsToPlay.TrueForAll(level => level == LevelId.GameBatterfly || level == LevelId.GameCaterpillar || level == LevelId.GameApple || level == LevelId.GameTent || productsOnPlaid.Contains(level)))
            {
                addProductsToPlaidPhaseComplete = true;
                ChangePicnicState();
            }
        }

        public void EatProduct(PicnicProduct product)
        {
            // Removing a product that is not in the list leaves the count unchanged, so it cannot
            // finish the phase early.
            spawnedProducts.Remove(product);
            _soundManager.PlaySfx("gameCommon_rightAction");

            // The enter phase ends when the last spawned product has been eaten.
            if (spawnedProducts.IsNullOrEmpty())
            {
                enterPhaseComplete = true;
                ChangePicnicState();
            }
        }

        #endregion //INNER GAME

        private void ActivateCharacter()
        {
            // Only the guest matching SelectedCharacter stays active. The activeSelf checks skip
            // SetActive calls that would change nothing.
            guests.ForEach(character =>
            {
                if (character.Character == GameController.SelectedCharacter)
                {
                    if (character.gameObject.activeSelf == false)
                    {
                        character.gameObject.SetActive(true);
                    }
                }
                else if (character.gameObject.activeSelf)
                {
                    character.gameObject.SetActive(false);
                }
            });
        }

        // --------------- HELP TIPS -----------
        protected override void PlayTutorialSound()
        {
            // Nothing plays once the game has ended. Otherwise the tip is picked from the first
            // unfinished phase, in the same order as ChangePicnicState.
            if (State == BaseGameState.Ended)
            {
                return;
            }

            // PICNIC PHASE
            if (!enterPhaseComplete)
            {
                // Before the basket is tapped, the tip asks for a tap; after the tap, it points to
                // the guests' food.
                if (!_isBasketTaped)
                {
                    _keyVoice = "v_d_tutor_picnic_basketutor_tapToStart";
                }
                else
                {
                    _keyVoice = "v_d_tutor_picnic_basketfood";
                }
            }

            // GAMES FOR PRODUCT
            else if (!gamesPhaseComplete)
            {
                // BRUSHWOOD
                if (!GameController.BrushwoodGameComplete)
                {
                    _keyVoice = "v_d_tutor_brushwood_tapToStart";
                }
                // PRODUCT GAMES
                else
                {
                    _keyVoice = "v_d_tutor_minigameTapToStart";
                }
            }

            // PLAID PHASE
            else if (!addProductsToPlaidPhaseComplete)
            {
                // Inactive cook objects are ignored, so the cook-end tip plays only when every
                // shown cook object is cooked. An empty key makes PlayTipSound return silently.
                if (_levelsCookObjects.TrueForAll(cookObject => !cookObject.ActiveSelf ||
                                                                (cookObject.ActiveSelf &&
                                                                cookObject.CookComplete)))
                {
                    _keyVoice = "v_d_tutor_cookEnd";
                }
                else
                {
                    _keyVoice = string.Empty;
                }
            }

            PlayTipSound(_keyVoice);
        }

        public void CheckAllCookingProducts()
        {
            // Same test as the tip above: every active cook object is cooked. Idle sounds stay off
            // while the cook-end voice plays.
            if (_levelsCookObjects.TrueForAll(cookObject => !cookObject.ActiveSelf ||
                                                            (cookObject.ActiveSelf &&
                                                            cookObject.CookComplete)))
            {
                idleSoundsAvailble = false;

                _soundManager.PlayVoice(new List<string> { "v_d_picnic_cookEnd1", "v_d_picnic_cookEnd2" }.GetRandomItem(), callback: () =>
                {
                    if (FirstSolution.Value)
                    {
                        PlayTutorialSound();
                    }

                    idleSoundsAvailble = true;
                });
            }
        }

        private void PlayTipSound(string keyVoice = "")
        {
            // An empty or null key plays nothing and leaves the music volume unchanged.
            if (string.IsNullOrEmpty(keyVoice))
            {
                return;
            }

            // Music is ducked to 0.4 over 0.2 seconds only when both the voice and music groups
            // are on; the callback restores full volume over 0.5 seconds.
            if (_soundManager.GetSoundGroupState(SoundGroup.Voice) && _soundManager.GetSoundGroupState(SoundGroup.Music))
            {
                _soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 0.4f, 0.2f);
            }

            _soundManager.PlayVoice(keyVoice, callback: () =>
            {
                _soundManager.ChangeSoundVolume(SoundKeyType.tag, "music", 1f, 0.5f);
            });
        }

        /// <summary>
        /// -1 means no pivot is recorded. The games phase sets it once per run, and ResetProgress
        /// sets it back to -1.
        /// </summary>
        private static int pivotNumberHard = -1;

        /// <summary>
        /// Picks the plaid pivot for the butterfly jar by checking Mushroom, Fish and Berries in
        /// turn. The first of these missing from levelsToPlay gives pivot 2, 0 or 1; if all three
        /// are present, the result is 0. For example, {Mushroom, Berries} gives 0. _plaidPivots
        /// needs at least three entries.
        /// </summary>
        private int FindFreeWaypointIndex()
        {
            if (!levelsToPlay.Contains(LevelId.GameMushroom))
            {
                return 2;
            }

            if (!levelsToPlay.Contains(LevelId.GameFish))
            {
                return 0;
            }

            if (!levelsToPlay.Contains(LevelId.GameBerries))
            {
                return 1;
            }

            return 0;
        }
    }
}
